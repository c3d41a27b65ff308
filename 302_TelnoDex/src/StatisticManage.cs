/*
 * Builds report statistics for event reporters and repair staff by composing SQL Server query text
 * and running it through DatabaseHelper.Instance, then mapping the returned rows into model lists.
 * Several methods first read 工单事件配置表 to learn which event tables and event names take part, join
 * one SELECT per configuration row with UNION ALL, and wrap that union in a grouping query. Every
 * public method sets statusCode to "0000" and errMsg to empty at the start and returns a list
 * object, possibly empty, while some throw when the configuration read fails. EscapeSql doubles
 * single quotes for values placed inside literals, and IsResultColumn checks sort fields against
 * the result schema before a paged query is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Peldavia_MapGISCitySvr_WorkFlow;
using MelveTec.WorkFlowModel;
using MelveTec.WorkFlowBusiness;
using MelveTec.WorkFlowDAL;
using MelveTec.Security.SecurityBusiness;
using System.Data;
using Peldavia.MapgisK9.GisSever.Client;
using PeldaviaMobileCache;
using Robot;
using DBTool = CityServer.Lawer.DBTool;



namespace TelnoDex
{
    /// <summary>
    /// Has no fields, so the methods share no state between calls; each one opens its own queries
    /// through DatabaseHelper.Instance.
    /// </summary>
    public class StatisticManage
    { 
 
        /// <summary>
        /// Counts reports per reporter across every configured event table, optionally narrowed by
        /// date range, departments, station and event name, then appends a 总计 row holding the sum
        /// of all counts.
        /// </summary>
        public List<EventTypeStatModel> GetEventTypeStatisList(string dateFrom, string dateTo, string depart, string station, string eventName, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<EventTypeStatModel> warnTaskList = new List<EventTypeStatModel>();
            string strSql = "";
            // Each configuration row names a table (事件主表) and an event name; only rows with 是否上报=1
            // and 是否发起 equal to 0 or 2 feed the union, and one table can appear in several rows
            // under different event names.
            string strSqlQuery = @"select 事件主表,事件名称 
                      from 工单事件配置表 where 是否上报=1 and (是否发起=0 or 是否发起 = 2)";
            List<DbPara> pList = new List<DbPara>();
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                // Narrowing the configuration rows here means only the matching event's table is
                // scanned later; EscapeSql turns a value such as a'b into a''b so it stays inside
                // the literal.
                strSqlQuery += " and 事件名称 = '"+ EscapeSql(eventName) + "'";
            }
            // This overload writes errMsg, so a non-empty message or a null table ends the call
            // with an exception instead of a status code.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSqlQuery, out errMsg);
            if (dt == null || !string.IsNullOrEmpty(errMsg)) throw new Exception(errMsg);

            // strSqlQuery is reused: it now holds the first SELECT head, and each loop pass adds
            // FROM and WHERE and, except on the last pass, the next head, so two configuration
            // rows give "select … from A where … union all select … from B where …".
            strSqlQuery = @"select 事件名称,上报人名称,上报时间,上报人部门,上报站点";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow drs = dt.Rows[i];
                // Rows with a null or empty 上报人名称 are excluded so that every counted row has a
                // name to group by.
                strSqlQuery += " from " + drs["事件主表"].ToString() + " where 事件名称 = '" + drs["事件名称"].ToString() + "' " +
                               "and 上报人名称 is not null and  上报人名称<>''  "   ;
                // The date filter applies only when both ends are given; a single bound on its own
                // is ignored.
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    DateTime dtimeFrom = Convert.ToDateTime(dateFrom);
                    DateTime dtimeTo = Convert.ToDateTime(dateTo);
                    // Adding one day to the end date and using a strict < lets reports from any
                    // time on the end day pass, while the strict > on the start excludes a report
                    // stamped exactly at midnight of the start day.
                    DateTime dTo = dtimeTo.AddDays(1);
                    // DateTime.ToString() uses the current culture's default pattern, so the
                    // literal SQL Server receives depends on the culture of the running process.
                    strSqlQuery += string.Format(" and 上报时间 > '{0}' and 上报时间 < '{1}' ", dtimeFrom.ToString(), dTo.ToString());
                }
                if (!string.IsNullOrWhiteSpace(depart))
                {
                    // depart is a comma-separated list; each element is escaped and quoted, so
                    // "A,B" becomes in ('A','B'). Elements are not trimmed, so "A, B" yields ' B'
                    // with a leading space.
                    strSqlQuery += string.Format(" and 上报人部门 in ({0}) ", string.Join(",", depart.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))))) ;
                }
                if (!string.IsNullOrWhiteSpace(station))
                {
                    // The pattern needs commas on both sides of the station, so a stored 上报站点 of
                    // ",S1,S2," matches S2 while "S1,S2" does not.
                    strSqlQuery += " and 上报站点 like '%," + EscapeSql(station) +",%' "; 
                }
                // Rows marked 是否删除=1 and rows whose 事件状态 is '无效' drop out; a null 是否删除 is kept.
                strSqlQuery += " and (是否删除 is null or 是否删除 <> 1) and 事件状态 != '无效'";
                // Breaking before the append on the last configuration row keeps the text from
                // ending in a dangling "union all select".
                if (i + 1 >= dt.Rows.Count) { break; }

                strSqlQuery += " union all select 事件名称,上报人名称,上报时间,上报人部门,上报站点";
            }
            // The union becomes derived table T1 and is counted per reporter name, giving one row
            // per distinct 上报人名称.
            strSql = string.Format("select T1.上报人名称,COUNT(T1.上报人名称) 事件总数 from ({0}) T1 group by T1.上报人名称", strSqlQuery);
            DataTable dtData = DatabaseHelper.Instance.ExecuteDataTable(strSql);
            if (dtData != null && dtData.Rows.Count > 0)
            {
                // StatNum is kept as text, so the sum re-parses it; a value TryParse cannot read
                // adds 0.
                int nSum = 0;
                foreach (DataRow dr in dtData.Rows)
                {
                    EventTypeStatModel taskModel = new EventTypeStatModel();
                    taskModel.ReporterName = dr["上报人名称"].ToString();
                    taskModel.StatNum = dr["事件总数"].ToString();
                    int nStatNum = 0;
                    int.TryParse(taskModel.StatNum, out nStatNum);
                    nSum += nStatNum;
                    warnTaskList.Add(taskModel);
                }
                // With counts 3 and 5 the list ends with a row whose ReporterID is "0", name 总计
                // and StatNum "8"; the check holds whenever the loop above added at least one row.
                if (warnTaskList.Count != 0)
                {
                    EventTypeStatModel taskModel = new EventTypeStatModel();
                    taskModel.ReporterID = "0";
                    taskModel.ReporterName = "总计";
                    taskModel.StatNum = nSum.ToString();
                    warnTaskList.Add(taskModel);
                }
            }
            else
            {
                // This branch runs when the count query fails or returns no rows.
                statusCode = "2002";
                // The list is returned empty together with this status pair.
                errMsg = "EX2002：未查询到人员上报事件数据";
            }
            return warnTaskList;
        }
        /// <summary>
        /// 获取人员上报案件类型统计列表
        /// </summary>
        public List<EventTypeStatModel> QueryOnePersonDetailEventInfo(string userName, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<EventTypeStatModel> warnTaskList = new List<EventTypeStatModel>();
            string strSql = "";
            string strSqlQuery = @"select 事件主表,事件名称 
                      from 工单事件配置表 where 是否上报=1 and (是否发起=0 or 是否发起 = 2)";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSqlQuery, out errMsg);
            if (dt == null || !string.IsNullOrEmpty(errMsg)) throw new Exception(errMsg);

            strSqlQuery = @"select 事件名称,上报人名称,上报时间";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow drs = dt.Rows[i];
                // No check on 上报人名称 is added here, so with 全部 rows without a reporter name are
                // counted as well.
                strSqlQuery += " from " + drs["事件主表"].ToString() + " where 事件名称 = '" + drs["事件名称"].ToString() + "'";
                // Only the exact text 全部 disables the reporter filter; any other value filters by
                // equality, and a null userName concatenates as empty, giving = ''.
                if (userName != "全部")
                {
                    strSqlQuery += " and 上报人名称 = '" + EscapeSql(userName) + "' ";
                }
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    DateTime dtimeFrom = Convert.ToDateTime(dateFrom);
                    DateTime dtimeTo = Convert.ToDateTime(dateTo);
                    DateTime dTo = dtimeTo.AddDays(1);
                    // Same half-open window as the per-reporter count: the end date is moved one
                    // day forward and compared with a strict <.
                    strSqlQuery += string.Format(" and 上报时间 > '{0}' and 上报时间 < '{1}' ", dtimeFrom.ToString(), dTo.ToString());
                }
                strSqlQuery += " and (是否删除 is null or 是否删除 <> 1) and 事件状态 != '无效'";
                if (i + 1 >= dt.Rows.Count) { break; }

                strSqlQuery += " union all select 事件名称,上报人名称,上报时间";
            }
            DataTable dttemp = DatabaseHelper.Instance.ExecuteDataTable(strSqlQuery);
            // Each configuration row contributes its own event name, so grouping by 事件名称 gives one
            // row per event name that has reports.
            strSql = string.Format("select T.事件名称,count(T.事件名称) 事件数量 from ({0}) T group by T.事件名称", strSqlQuery);
            DataTable dtData = DatabaseHelper.Instance.ExecuteDataTable(strSql);
            if (dtData != null && dtData.Rows.Count > 0)
            {
                foreach (DataRow dr in dtData.Rows)
                {
                    EventTypeStatModel taskModel = new EventTypeStatModel();
                    // ReporterName copies the parameter, so with 全部 every row carries that literal
                    // rather than a real person.
                    taskModel.ReporterName = userName;
                    taskModel.EventType = dr["事件名称"].ToString();
                    taskModel.StatNum = dr["事件数量"].ToString();
                    warnTaskList.Add(taskModel);
                }
            }
            else
            {
                // Status and message are set while the returned list stays empty.
                statusCode = "2002";
                errMsg = "EX2002：未查询到个人上报事件类型统计数据";
            }
            return warnTaskList;
        }

        /// <summary>
        /// 获取部门列表
        /// </summary>
        public List<string> GetDepartList(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            List<string> departList = new List<string>();

            string strSql = "";
            string strSqlQuery = @"select 事件主表,事件名称 
                      from 工单事件配置表 where 是否上报=1 and (是否发起=0 or 是否发起 = 2)";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSqlQuery, out errMsg);
            if (dt == null || !string.IsNullOrEmpty(errMsg)) throw new Exception(errMsg);

            strSqlQuery = @"select 上报人部门";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow drs = dt.Rows[i];
                // Only deletion and 无效 status filters apply, so departments from every non-deleted
                // report are included.
                strSqlQuery += " from " + drs["事件主表"].ToString() + " where 事件名称 = '" + drs["事件名称"].ToString() + "'";
                strSqlQuery += " and (是否删除 is null or 是否删除 <> 1) and 事件状态 != '无效'";
                if (i + 1 >= dt.Rows.Count) { break; }

                strSqlQuery += " union all select 上报人部门";
            }
            DataTable dttemp = DatabaseHelper.Instance.ExecuteDataTable(strSqlQuery);
            // Grouping on the single column acts as a DISTINCT over the unioned departments.
            strSql = string.Format(@"select T.上报人部门 from ({0}) T group by  T.上报人部门", strSqlQuery);
            DataTable dtData = DatabaseHelper.Instance.ExecuteDataTable(strSql);
            if (dtData != null && dtData.Rows.Count > 0)
            {
                foreach (DataRow dr in dtData.Rows)
                {
                    string depart = "";
                    depart = dr["上报人部门"].ToString();
                    // A null department reads as an empty string through DBNull.ToString() and is
                    // skipped here.
                    if (!string.IsNullOrEmpty(depart))
                    {
                        departList.Add(depart);
                    }
                }
            }
            else
            {
                // This method reports EX0002 while the event-count methods use 2002, so callers
                // see different status formats.
                statusCode = "EX0002";
                errMsg = "无法查询到数据，请检查数据库";
            }
            return departList;
        }

        /// <summary>
        /// 查询部门日上报统计信息
        /// </summary>
        public List<EventTypeStatModel> QueryDepartDayReportEventInfo(string depart, string station, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<EventTypeStatModel> list = new List<EventTypeStatModel>();
            #region 日期曝出
            string dateWithIn20Days;
            string dateTomorrow;
            


            DateTime curDateTime = DateTime.Now;
            // Stepping back 19 days and keeping only the date part gives the first day of the
            // window; with today as day N the window runs from N-19 through N, which is 20 days.
            curDateTime = curDateTime.AddDays(-19);
            dateWithIn20Days = curDateTime.ToString("yyyy-MM-dd");

            curDateTime = DateTime.Now;
            // Tomorrow's date is the exclusive upper bound, so all of today's reports fall inside.
            curDateTime = curDateTime.AddDays(1);
            dateTomorrow = curDateTime.ToString("yyyy-MM-dd");
            #endregion
            #region 步骤
            string strSql = "";
            string strSqlQuery = @"select 事件主表,事件名称 
                      from 工单事件配置表 where 是否上报=1 and (是否发起=0 or 是否发起 = 2)";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSqlQuery, out errMsg);
            if (dt == null || !string.IsNullOrEmpty(errMsg)) throw new Exception(errMsg);

            // Style 120 turns 上报时间 into yyyy-mm-dd text, so grouping is per calendar day and
            // string comparison with the yyyy-MM-dd bounds orders correctly.
            strSqlQuery = @"select  事件名称 ,上报人名称, Convert(varchar(10), 上报时间, 120)上报日期,上报人部门";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow drs = dt.Rows[i];
                strSqlQuery += " from " + drs["事件主表"].ToString() + " where 事件名称 = '" + drs["事件名称"].ToString() + "' " +
                               "and 上报人名称 is not null and  上报人名称<>''  "; 
                // Both bound strings are always set above, so this condition always holds.
                if (!string.IsNullOrWhiteSpace(dateWithIn20Days) && !string.IsNullOrWhiteSpace(dateTomorrow))
                {
                    DateTime dtimeFrom = Convert.ToDateTime(dateWithIn20Days);
                    DateTime dtimeTo = Convert.ToDateTime(dateTomorrow);

                    // The lower comparison is inclusive, so the day 19 days back is counted by the SQL.
                    // The grid loop below emits a row for that day.
                    strSqlQuery += string.Format(" and Convert(varchar(10), 上报时间, 120) >= '{0}' and Convert(varchar(10), 上报时间, 120) < '{1}' ",
                        dateWithIn20Days, dateTomorrow);
                }
                if (!string.IsNullOrWhiteSpace(depart))
                {
                    // Same quoted IN list as in the per-reporter count, built from the
                    // comma-separated depart value.
                    strSqlQuery += string.Format(" and 上报人部门 in ({0}) ", string.Join(",", depart.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
                }
                strSqlQuery += " and (是否删除 is null or 是否删除 <> 1) and 事件状态 != '无效'";
                if (i + 1 >= dt.Rows.Count) { break; }

                strSqlQuery += " union all select 事件名称 ,上报人名称, Convert(varchar(10), 上报时间, 120)上报日期,上报人部门";
            }

            // Yields one row per reporter per day; the grid loops below read its columns by
            // position, with 1 as the date and 2 as the count.
            strSql = string.Format(@"select  T1.上报人名称 ,T1.上报日期, COUNT(T1.上报日期)事件总数 from ({0}) T1 " +
                                    " group by  T1.上报人名称,T1.上报日期 ORDER BY T1.上报人名称,T1.上报日期", strSqlQuery);
            DataTable dtData = DatabaseHelper.Instance.ExecuteDataTable(strSql);
            // In LIKE, the underscore matches any single character, so only group names with 站点
            // followed by at least one more character qualify; a user in several such groups
            // yields several rows.
            string strStationQuery = @"select t2.名称,t.名称 as 上报人名称 from FLOW_USERS t join FLOW_USER_ROLE t1 on t.用户ID = t1.用户ID join FLOW_GROUPS t2 on t1.机构ID = t2.机构ID 
                                                       where t2.名称 like '%站点_%'";
            DataTable dtUserData = DatabaseHelper.Instance.ExecuteDataTable(strStationQuery);
            // The grid is built only when some report falls inside the window; otherwise the list
            // is returned empty with EX0002.
            if (dtData != null && dtData.Rows.Count > 0)
            {
                if (!string.IsNullOrEmpty(station))
                {
                    //根据选择的站点个数来循环判断该站点人员是否上报过
                    string[] strList = station.Split(',');
                    for (int i = 0; i < strList.Length; i++)
                    {
                        //根据选择的站点个数来循环日期判断该站点人员是否上报过
                        DateTime dtimeFrom = Convert.ToDateTime(dateWithIn20Days);
                        DateTime dtimeTo = Convert.ToDateTime(dateTomorrow);
                        // One model per day per station is produced, so three stations give 60
                        // rows.
                        for (; dtimeFrom < dtimeTo; dtimeFrom = dtimeFrom.AddDays(1))
                        {
                            EventTypeStatModel taskModel = new EventTypeStatModel();
                            taskModel.ReporterName = strList[i];
                            taskModel.ReportTime = dtimeFrom.ToString("yyyy-MM-dd");
                            // For the current station and day, each reporter-day row is checked:
                            // the reporter's station groups are looked up, and the first row whose
                            // reporter belongs to the station and whose date equals the day sets
                            // StatNum, after which the scan stops.
                            for (int j = 0; j < dtData.Rows.Count; j++)
                            {
                                bool flag = false;
                                List<string> stationList = new List<string>();
                                // The date text converts to a midnight DateTime, matching
                                // dtimeFrom, which also came from a date-only string.
                                DateTime strDate = Convert.ToDateTime(dtData.Rows[j][1]);
                                DataRow[] drs = null;
                                try
                                {
                                    // DataTable.Select takes a filter expression in which an
                                    // embedded quote is also written by doubling it, so EscapeSql
                                    // serves here too.
                                    drs = dtUserData.Select(" 上报人名称 = '" + EscapeSql(DBTool.ToString(dtData.Rows[j]["上报人名称"])) + "'");
                                }
                                catch (Exception ex)
                                {
                                }
                                foreach (DataRow dr in drs)
                                {
                                    stationList.Add(DBTool.ToString(dr["名称"]));
                                }
                                // Contains compares whole strings, so a station name must equal
                                // the full 名称 stored in FLOW_GROUPS.
                                if (stationList.Contains(strList[i])) { flag = true; }
                                if (flag && strDate == dtimeFrom)
                                {
                                    taskModel.StatNum = dtData.Rows[j][2].ToString();
                                    break;
                                }
                                // Reset after every non-matching row; since a match breaks out,
                                // the final value is either the matched count or "0".
                                taskModel.StatNum = "0";
                            }
                            list.Add(taskModel);
                        }
                    }
                }
                else
                {
                    //不选择站点则获取所有站点的值
                    string strAllStation = "select 名称 from FLOW_GROUPS where 名称 like '%站点_%'";
                    DataTable dtAllStatiom = DatabaseHelper.Instance.ExecuteDataTable(strAllStation);
                    List<string> strStationList = new List<string>();
                    foreach (DataRow dr in dtAllStatiom.Rows)
                    {
                        strStationList.Add(DBTool.ToString(dr["名称"]));
                    }
                    // Uses the same per-day matching as the selected-station branch, over all
                    // station groups found.
                    for (int i = 0; i < strStationList.Count; i++)
                    {
                        DateTime dtimeFrom = Convert.ToDateTime(dateWithIn20Days);
                        DateTime dtimeTo = Convert.ToDateTime(dateTomorrow);
                        for (; dtimeFrom < dtimeTo; dtimeFrom = dtimeFrom.AddDays(1))
                        {
                            EventTypeStatModel taskModel = new EventTypeStatModel();
                            taskModel.ReporterName = strStationList[i];
                            taskModel.ReportTime = dtimeFrom.ToString("yyyy-MM-dd");
                            for (int j = 0; j < dtData.Rows.Count; j++)
                            {
                                bool flag = false;
                                List<string> stationList = new List<string>();
                                DateTime strDate = Convert.ToDateTime(dtData.Rows[j][1]);
                                DataRow[] drs = null;
                                try
                                {
                                    drs = dtUserData.Select(" 上报人名称 = '" + EscapeSql(DBTool.ToString(dtData.Rows[j]["上报人名称"])) + "'");
                                }
                                catch (Exception ex)
                                {
                                }
                                foreach (DataRow dr in drs)
                                {
                                    stationList.Add(DBTool.ToString(dr["名称"]));
                                }
                                if (stationList.Contains(strStationList[i])) { flag = true; }
                                if (flag && strDate == dtimeFrom)
                                {
                                    taskModel.StatNum = dtData.Rows[j][2].ToString();
                                    break;
                                }
                                taskModel.StatNum = "0";
                            }
                            list.Add(taskModel);
                        }
                    }
                }
                
            }
            else
            {
                statusCode = "EX0002";
                errMsg = "未查询到事件上报数据";
            }
            #endregion
            return list;
        }
        /// <summary>
        /// 根据维修人员统计工单信息
        /// </summary>
        public List<CaseDealByManModel> GetCaseDealByManListEVLENOR(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<CaseDealByManModel> caseDealByManModelList = new List<CaseDealByManModel>();
            // Two repair tables are merged, each joined to FLOW_CASEINFO; 无效工单 is 1 when 工单有效性 is
            // not '有效' (null counts as valid), and 是否完成 is 1 when 历史标志=1 or 完工时间 is set.
            // ROW_NUMBER keeps the latest 到场时间 row per 工单编号, the result is grouped by 维修人员, joined
            // to users by name and to 类型 1 groups, and ordered by group name. {0} receives either
            // a date condition or 1=1.
            string strSqlQuery = @"SELECT
	                        t4.*, users.名称, 
                            users.用户ID as 维修人员ID,
	                        groups.名称 AS 机构名称
                        FROM
	                        (
		                        SELECT
			                        COUNT (*) 任务量,
			                        SUM (是否完成) AS 已完成,
			                        SUM (无效工单) 无效工单,
			                        维修人员 AS 维修人员
		                        FROM
			                        (
				                        SELECT
					                        *
				                        FROM
					                        (
						                        SELECT
							                        *, ROW_NUMBER () OVER (
								                        partition BY 工单编号
								                        ORDER BY
									                        到场时间 DESC
							                        ) row_num
						                        FROM
							                        (
								                        SELECT
									                        caseTable.*, CASE
								                        WHEN caseTable.工单有效性 != '有效' THEN
									                        1
								                        ELSE
									                        0
								                        END AS 无效工单, CASE
								                        WHEN (flowCase.历史标志 =1 or caseTable.完工时间 is not null) THEN
									                        1
								                        ELSE
									                        0
								                        END AS 是否完成
								                        FROM
									                    (
									                        SELECT DISTINCT 工单编号,工单有效性,到场时间,完工时间,维修人员
									                        FROM 巡检维修工单表
										                    UNION ALL    
									                        SELECT DISTINCT 工单编号,工单有效性,到场时间,完工时间,维修人员
											                FROM        
										                    一般维修工单表     
								                        ) caseTable 
                                                        join FLOW_CASEINFO flowCase
                                                        on caseTable.工单编号 = flowCase.案件编号                                                         
                                                        where 1=1 and {0}
							                        ) t
					                        ) r
				                        WHERE
					                        r.row_num = 1
			                        ) t3
		                        GROUP BY
			                        维修人员
	                        ) t4
                        JOIN FLOW_USERS users ON t4.维修人员 = users.名称
                        JOIN FLOW_USER_ROLE userRole ON users.用户ID = userRole.用户ID
                        JOIN FLOW_GROUPS groups ON userRole.机构ID = groups.机构ID
                        AND groups.类型 = 1
                        ORDER BY groups.名称";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dtimeTo = Convert.ToDateTime(dateTo);
                dtimeTo = dtimeTo.AddDays(1);
                // Gives a half-open window on 到场时间: from dateFrom inclusive up to the day after
                // dateTo exclusive.
                string workTimeSpan = string.Format(" 到场时间 >= '{0}' and 到场时间 < '{1}' ", EscapeSql(dateFrom.ToString()), dtimeTo.ToString());
                strSqlQuery = string.Format(strSqlQuery, workTimeSpan);
            }
            else
            {
                // "1=1" keeps the "where 1=1 and {0}" text valid when no dates are given.
                strSqlQuery = string.Format(strSqlQuery, "1=1");
            }
            DataTable dtTemp = DatabaseHelper.Instance.ExecuteDataTable(strSqlQuery);
            if (dtTemp != null && dtTemp.Rows.Count > 0)
            {
                // The n-prefixed sums run over every row for the grand total; the total-prefixed
                // ones hold the current department only and restart when the department changes,
                // which works because the query orders rows by group name.
                int nSum = 0;
                int nDealedSum = 0;
                int nInvalidSum = 0;
                int totalNum = 0;
                int totalDealedNum = 0;
                int totalInvalidSum = 0;
                // Seeding with the first row's department sends that row into the same-department
                // branch.
                string tempgroups = dtTemp.Rows[0]["机构名称"].ToString();
                for (int j = 0; j < dtTemp.Rows.Count; j++)
                {
                    CaseDealByManModel taskModel = new CaseDealByManModel();
                    CaseDealByManModel taskModel2 = new CaseDealByManModel();
                    if (dtTemp.Rows[j]["机构名称"].ToString() == tempgroups)
                    {
                        taskModel.RepairDepart = dtTemp.Rows[j]["机构名称"].ToString();
                        taskModel.RepairMan = dtTemp.Rows[j]["名称"].ToString();
                        taskModel.RepairManID = dtTemp.Rows[j]["维修人员ID"].ToString();
                        taskModel.无效工单总数 = Convert.ToInt32(dtTemp.Rows[j]["无效工单"]);//获取无效工单数量
                        taskModel.RepairTaskNum = Convert.ToInt32(dtTemp.Rows[j]["任务量"]);
                        taskModel.DealedNum = Convert.ToInt32(dtTemp.Rows[j]["已完成"]);
                        // Ten tasks with seven completed give DoingNum 3.
                        taskModel.DoingNum = taskModel.RepairTaskNum - taskModel.DealedNum;
                        // The integer cast truncates, so seven of ten gives 70 and two of three
                        // gives 66; zero tasks gives 0 instead of dividing.
                        taskModel.DealRate = Convert.ToInt32(dtTemp.Rows[j]["任务量"]) == 0 ? 0 : (int)(Convert.ToDouble(dtTemp.Rows[j]["已完成"]) / Convert.ToDouble(dtTemp.Rows[j]["任务量"]) * 100);  //按百分比算，对除数为0的情况的处理

                        nSum += taskModel.RepairTaskNum;
                        nDealedSum += taskModel.DealedNum;
                        nInvalidSum += taskModel.无效工单总数;
                        totalNum += taskModel.RepairTaskNum;
                        totalDealedNum += taskModel.DealedNum;
                        totalInvalidSum += taskModel.无效工单总数;
                        tempgroups = dtTemp.Rows[j]["机构名称"].ToString();
                        caseDealByManModelList.Add(taskModel);
                    }
                    else
                    {
                        // tempgroups still holds the previous department here, so its subtotal is
                        // written before the first person of the new department.
                        taskModel2.RepairDepart = tempgroups;
                        taskModel2.RepairMan = "部门小计";
                        taskModel2.RepairTaskNum = totalNum;
                        taskModel2.DealedNum = totalDealedNum;
                        taskModel2.无效工单总数 = totalInvalidSum;
                        taskModel2.DealRate = totalNum == 0 ? 0 : (int)(Convert.ToDouble(totalDealedNum) / Convert.ToDouble(totalNum) * 100);
                        caseDealByManModelList.Add(taskModel2);
                        taskModel.RepairDepart = dtTemp.Rows[j]["机构名称"].ToString();
                        taskModel.RepairMan = dtTemp.Rows[j]["名称"].ToString();
                        taskModel.RepairManID = dtTemp.Rows[j]["维修人员ID"].ToString();
                        taskModel.RepairTaskNum = Convert.ToInt32(dtTemp.Rows[j]["任务量"]);
                        taskModel.DealedNum = Convert.ToInt32(dtTemp.Rows[j]["已完成"]);
                        taskModel.DoingNum = taskModel.RepairTaskNum - taskModel.DealedNum;
                        taskModel.DealRate = Convert.ToInt32(dtTemp.Rows[j]["任务量"]) == 0 ? 0 : (int)(Convert.ToDouble(dtTemp.Rows[j]["已完成"]) / Convert.ToDouble(dtTemp.Rows[j]["任务量"]) * 100);
                        taskModel.无效工单总数 = Convert.ToInt32(dtTemp.Rows[j]["无效工单"]);
                        nSum += taskModel.RepairTaskNum;
                        nDealedSum += taskModel.DealedNum;
                        nInvalidSum += taskModel.无效工单总数;
                        // The department totals restart from this row's values rather than zero,
                        // since this row is the first of the new department.
                        totalNum = taskModel.RepairTaskNum;
                        totalDealedNum = taskModel.DealedNum;
                        totalInvalidSum = taskModel.无效工单总数;
                        tempgroups = dtTemp.Rows[j]["机构名称"].ToString();
                        caseDealByManModelList.Add(taskModel);
                    }
                }
                // Closes the last department, which has no following row to trigger its subtotal;
                // DoingNum is not assigned on subtotal or total rows.
                CaseDealByManModel taskModel1 = new CaseDealByManModel();
                taskModel1.RepairDepart = tempgroups;
                taskModel1.RepairMan = "部门小计";
                taskModel1.RepairTaskNum = totalNum;
                taskModel1.DealedNum = totalDealedNum;
                taskModel1.DealRate = totalNum == 0 ? 0 : (int)(Convert.ToDouble(totalDealedNum) / Convert.ToDouble(totalNum) * 100);
                taskModel1.无效工单总数 = totalInvalidSum;
                caseDealByManModelList.Add(taskModel1);
                //总合计
                CaseDealByManModel taskModel3 = new CaseDealByManModel();
                taskModel3.RepairDepart = "全部";
                taskModel3.RepairMan = "总计";
                taskModel3.RepairTaskNum = nSum;
                taskModel3.DealedNum = nDealedSum;
                taskModel3.无效工单总数 = nInvalidSum;
                // Convert.ToInt32 rounds a double to the nearest integer instead of truncating, so
                // two of three gives 67 here while person and subtotal rows show 66.
                taskModel3.DealRate = Convert.ToInt32(nSum == 0 ? 0 : Convert.ToDouble(nDealedSum) / Convert.ToDouble(nSum) * 100);
                caseDealByManModelList.Add(taskModel3);
            }
            else
            {
                // Returns an empty list with this status when the query gives no rows.
                statusCode = "EX0002";
                errMsg = "未查询到个人处理工单的统计情况";
            }
            return caseDealByManModelList;
        }

        /// <summary>
        /// Lists distinct departments recorded as operator on the 接单 step of handled work orders.
        /// </summary>
        public List<string> GetMaintainDept(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            List<string> departList = new List<string>();
            string strSqlQuery = string.Empty;

            //获取维修处理的部门
            strSqlQuery = string.Format(@"select distinct t2.操作人部门 from 维修处理工单表 t1 left join 工单历史操作记录表 t2 on t2.工单编号 = t1.工单编号 
                                    where t2.移交方向 = 1 and t2.节点名称 = '接单' and t2.操作人部门 is not null");
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSqlQuery, out errMsg);
            // An empty or missing result returns an empty list while statusCode stays "0000" and
            // errMsg keeps whatever the helper wrote.
            if(dt == null || dt.Rows.Count ==0)
            {
                return departList;
            }
            foreach (DataRow item in dt.Rows)
            {
                // Blank and whitespace-only department names are skipped along with nulls, which
                // read as empty.
                if(!string.IsNullOrWhiteSpace(item["操作人部门"].ToString()))
                    departList.Add(item["操作人部门"].ToString());
            }
            return departList;
        }
        /// <summary>
        /// Summarises, per handler and department, handled orders, total orders, completion rate
        /// and the share of orders done within 1440 minutes, optionally filtered by assignment date
        /// and department.
        /// </summary>
        public List<MaintainOfDetailSpssModel> GetMaintainOfDetailSpssInfo(string dateFrom, string dateTo, string dept, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            List<MaintainOfDetailSpssModel> rsList = new List<MaintainOfDetailSpssModel>();
            string strSqlQuery = string.Empty;
            try
            {
                //根据承办人ID按工单编号取最新处理记录，用承办人ID和机构名称分组合计
                strSqlQuery = @"SELECT
	                            t2.*, users.名称,
	                            groups.名称 AS 机构名称
                            FROM
	                            (
		                            SELECT
			                            COUNT (*) 任务量,
			                            SUM (是否完成) AS 已完成,
			                            承办人ID AS 维修人员ID,
			                            SUM (是否超时) 是否超时
		                            FROM
			                            (
				                            SELECT
					                            t2.案件编号 AS 工单编号,
					                            CASE
				                            WHEN t2.工单处理总时长 < 1440 THEN
					                            1
				                            ELSE
					                            0
				                            END AS 是否超时,
				                            t2.是否完成,
				                            t2.承办人ID
			                            FROM
				                            (
					                            SELECT
						                            *,
						                            dateDIFF(
							                            MINUTE,
							                            t3.分派时间,
							                            t3.完成时间
						                            ) AS 工单处理总时长
					                            FROM
						                            (
							                            SELECT
								                            *
							                            FROM
								                            (
									                            SELECT
										                            *, ROW_NUMBER () OVER (
											                            partition BY 案件编号
											                            ORDER BY
												                            完成时间 DESC
										                            ) row_num
									                            FROM
										                            (
											                            SELECT
												                            x1.*
											                            FROM
												                            (
													                            SELECT
														                            t1.*, CASE
													                            WHEN t2.办结时间 != '' THEN
														                            1
													                            ELSE
														                            0
													                            END AS 是否完成,
													                            t2.办结时间 AS 完成时间
												                            FROM
													                            (
														                            SELECT
															                            案件编号,
															                            承办人ID,
															                            承办时间 AS 分派时间,
															                            办结时间 AS 接单时间
														                            FROM
															                            LANDFLOWGLOB glob
														                            JOIN 工单流程状态表 caseState ON glob.案件编号 = caseState.工单编号
														                            LEFT JOIN FLOWNODE node ON glob.活动ID = node.活动ID
														                            WHERE
															                            node.节点名称 = '接单'
														                            {0}
													                            ) t1
												                            JOIN (
													                            SELECT
														                            案件编号,
														                            承办人ID,
														                            承办时间,
														                            办结时间
													                            FROM
														                            LANDFLOWGLOB glob
													                            LEFT JOIN FLOWNODE node ON glob.活动ID = node.活动ID
													                            WHERE
														                            node.节点名称 = '处理'
												                            ) t2 ON t1.案件编号 = t2.案件编号
												                            AND t1.承办人ID = t2.承办人ID
											                            ) x1
											                            LEFT JOIN (
												                            SELECT DISTINCT
													                            工单编号
												                            FROM
													                            维修处理工单表
											                            ) caseTable ON x1.案件编号 = caseTable.工单编号
										                            ) t
								                            ) r
							                            WHERE
								                            r.row_num = 1
						                            ) t3
				                            ) t2
			                            ) T
		                            GROUP BY
			                            T.承办人ID
	                            ) t2
                            JOIN FLOW_USERS users ON t2.维修人员ID = users.用户ID
                            JOIN FLOW_USER_ROLE userRole ON t2.维修人员ID = userRole.用户ID
                            JOIN FLOW_GROUPS groups ON userRole.机构ID = groups.机构ID
                            AND groups.类型 = 1
                ";
                // {0} sits after the node filter in WHERE, which is why the inserted text begins
                // with "and"; without both dates an empty string leaves only the node filter.
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    DateTime dtimeTo = Convert.ToDateTime(dateTo);
                    dtimeTo = dtimeTo.AddDays(1);
                    string dateTime = string.Format(" and  承办时间 >= '{0}' and 承办时间 < '{1}' ", EscapeSql(dateFrom.ToString()), dtimeTo.ToString());
                    strSqlQuery = string.Format(strSqlQuery, dateTime);
                }
                else 
                {
                    strSqlQuery = string.Format(strSqlQuery, "");
                }
                if (!string.IsNullOrWhiteSpace(dept))
                {
                    // This text lands after "AND groups.类型 = 1", so it becomes one more condition
                    // of the inner join on groups and drops every other department.
                    strSqlQuery += string.Format(" and groups.名称='{0}'", EscapeSql(dept));
                }
                // The ORDER BY is appended after the department condition so it ends the
                // statement.
                strSqlQuery += " order by 机构名称";
                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSqlQuery);
                // Only errMsg is set in this case; statusCode stays "0000".
                if (dt == null || dt.Rows.Count == 0)
                {
                    errMsg = "未查询到数据";
                    return rsList;
                }
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    MaintainOfDetailSpssModel data = new MaintainOfDetailSpssModel();
                    data.维修部门 = dt.Rows[i]["机构名称"].ToString();
                    data.维修人 = dt.Rows[i]["名称"].ToString();
                    // 序号 numbers the rows from 1 in result order.
                    data.序号 = i + 1;
                    data.已处理工单数 = dt.Rows[i]["已完成"] == DBNull.Value ? 0 : DBTool.ToDouble(dt.Rows[i]["已完成"]);
                    data.维修工单总数 = dt.Rows[i]["任务量"] == DBNull.Value ? 0 : DBTool.ToDouble(dt.Rows[i]["任务量"]);
                    // Seven handled of nine rounds to 0.7778 before multiplying by 100, giving
                    // about 77.78 followed by "%".
                    data.工单处理率 = Math.Round(data.已处理工单数 / data.维修工单总数, 4) * 100 + "%";
                    // The summed 是否超时 column is used as the count of orders handled within 1440
                    // minutes.
                    data.二十四小时处理工单数 = Convert.ToInt32(dt.Rows[i]["是否超时"]);
                    // Five such orders out of eight give 0.625 and a text of 62.5%.
                    data.处理及时率 = Math.Round(data.二十四小时处理工单数 / data.维修工单总数, 4) * 100 + "%";
                    rsList.Add(data);
                }
            }
            catch (Exception ex)
            {
                errMsg = ex.Message;
                return rsList;
            }
            return rsList;
        }

        /// <summary>
        /// Returns per-order detail rows for repair handling with three durations, optionally
        /// filtered by handler, department and assignment date, with paging and sorting when size,
        /// index and sort fields are all given, and reports the unpaged row count in nTotalNum.
        /// </summary>
        public List<MaintainOfDetailSpssDetailModel> GetOneMaintainOfDetailSpssInfo
            (int pageSize, int pageIndex, string sortFields, string direction, string user, string dept, string dateFrom, string dateTo, out int nTotalNum, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            nTotalNum = 0;
            List<MaintainOfDetailSpssDetailModel> rsList = new List<MaintainOfDetailSpssDetailModel>();
            string strSqlQuery = string.Empty;

            // The latest 处理 record per case (by 办结时间) is paired with its 接单 record. Durations are
            // minutes: 分派时间→办结时间 as the total, 分派时间→接单时间 (the 接单 step's 办结时间) as arrival, and
            // 接单时间→办结时间 as on-site work. x2 maps handlers to 类型 1 groups, so a handler in several
            // groups repeats an order once per group, and differing 备注 or 审核意见 rows in caseTable
            // also repeat it.
            strSqlQuery = @"SELECT
	                x1.*, x2.机构,
	                x2.名称,
	                t4.事件内容,
	                t4.事件类型,
	                t4.处理时限,
	                t4.事发地址,
	                t4.事件描述,
	                t4.到场描述,
	                t4.处理结果,
	                caseTable.备注,
	                caseTable.审核意见,
	                t3.是否结束 是否完成,
	                dateDIFF(
		                MINUTE,
		                x1.分派时间,
		                x1.办结时间
	                ) AS 工单处理总时长,
	                dateDIFF(
		                MINUTE,
		                x1.分派时间,
		                x1.接单时间
	                ) AS 到场处理时长,
	                dateDIFF(
		                MINUTE,
		                x1.接单时间,
		                x1.办结时间
	                ) AS 现场维修处理时长
                FROM
	                (
		                SELECT
			                *
		                FROM
			                (
				                SELECT
					                *, ROW_NUMBER () OVER (
						                partition BY 案件编号
						                ORDER BY
							                办结时间 DESC
					                ) row_num
				                FROM
					                (
						                SELECT
							                t1.*,
							                t2.办结时间
						                FROM
							                (
								                SELECT
									                案件编号,
									                承办人ID,
									                承办时间 AS 分派时间,
									                办结时间 AS 接单时间
								                FROM
									                LANDFLOWGLOB glob
								                JOIN 工单流程状态表 caseState ON glob.案件编号 = caseState.工单编号
								                LEFT JOIN FLOWNODE node ON glob.活动ID = node.活动ID
								                WHERE
									                node.节点名称 = '接单'
								                {0}
							                ) t1
						                JOIN (
							                SELECT
								                案件编号,
								                承办人ID,
								                承办时间,
								                办结时间
							                FROM
								                LANDFLOWGLOB glob
							                LEFT JOIN FLOWNODE node ON glob.活动ID = node.活动ID
							                WHERE
								                node.节点名称 = '处理'
						                ) t2 ON t1.案件编号 = t2.案件编号
						                AND t1.承办人ID = t2.承办人ID
					                ) t
			                ) r
		                WHERE
			                r.row_num = 1
	                ) x1
                LEFT JOIN (
	                SELECT DISTINCT
		                groups.名称 机构,
		                users.名称,
		                users.用户ID
	                FROM
		                [FLOW_GROUPS] groups,
		                [FLOW_USER_ROLE] role,
		                [FLOW_USERS] users
	                WHERE
		                groups.类型 = 1
	                AND groups.机构ID = role.机构ID
	                AND role.用户ID = users.用户ID
                ) x2 ON x1.承办人ID = x2.用户ID
                LEFT JOIN 工单流程状态表 t3 ON x1.案件编号 = t3.工单编号
                LEFT JOIN 巡检维修事件表 t4 ON t3.事件编号 = t4.事件编号
                LEFT JOIN (
	                SELECT DISTINCT
		                工单编号,
		                备注,
		                审核意见
	                FROM
		                维修处理工单表
                ) caseTable ON x1.案件编号 = caseTable.工单编号
                WHERE
	                1 = 1 ";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime dtimeTo = Convert.ToDateTime(dateTo);
                dtimeTo = dtimeTo.AddDays(1);
                // Same half-open window as the summary, applied to 承办时间 inside the 接单 subquery.
                string witchDateTime = string.Format(" and 承办时间 >= '{0}' and 承办时间 < '{1}' ", EscapeSql(dateFrom.ToString()), dtimeTo.ToString());
                strSqlQuery = string.Format(strSqlQuery, witchDateTime);
            }
            else
            {
                strSqlQuery = string.Format(strSqlQuery, "");
            }
            // Because x2 is a left join, filtering on its columns also drops orders whose handler
            // has no matching group.
            if (!string.IsNullOrWhiteSpace(user))
            {
                strSqlQuery += string.Format(" and x2.名称 ='{0}' ", EscapeSql(user));
            }
            if (!string.IsNullOrWhiteSpace(dept))
            {
                strSqlQuery += string.Format(" and x2.机构 ='{0}' ", EscapeSql(dept));
            }
            // The count is taken before paging, so nTotalNum reflects all matching rows; errMsg
            // from this call is overwritten by the later query.
            nTotalNum = DatabaseHelper.Instance.GetRecordCount(strSqlQuery, out errMsg);
            if (pageSize > 0 && pageIndex > 0 && !String.IsNullOrWhiteSpace(sortFields))
            {
                // When the sort fields fail validation, the method returns an empty list with
                // errMsg set while nTotalNum still holds the count.
                if (!IsResultColumn(strSqlQuery, sortFields))
                {
                    errMsg = "排序字段无效";
                    return rsList;
                }
                // With pageSize 10 and pageIndex 2, start is 11 and end is 21.
                int start = pageSize * (pageIndex - 1) + 1;
                int end = pageSize * pageIndex + 1;
                // Only the exact lowercase text "desc" requests descending order; any other
                // direction passes false.
                strSqlQuery = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSqlQuery, sortFields, start, end, direction == "desc");
            }
            DataTable data = DatabaseHelper.Instance.ExecuteDataTable(strSqlQuery, out errMsg);
            if (data == null || data.Rows.Count == 0)
            {
                return rsList;
            }
            else
            {
                for (int i = 0; i < data.Rows.Count; i++)
                {
                    MaintainOfDetailSpssDetailModel model = new MaintainOfDetailSpssDetailModel();
                    // i counts within the fetched page, so 序号 restarts at 1 on every page.
                    model.序号 = i + 1;
                    model.工单编号 = data.Rows[i]["案件编号"].ToString();
                    model.事件类型 = data.Rows[i]["事件类型"].ToString();
                    model.事件内容 = data.Rows[i]["事件内容"].ToString();
                    model.处理时限 = data.Rows[i]["处理时限"].ToString();
                    model.事发地址 = data.Rows[i]["事发地址"].ToString();
                    model.事件描述 = data.Rows[i]["事件描述"].ToString();
                    model.到场描述 = data.Rows[i]["到场描述"].ToString();
                    model.处理结果 = data.Rows[i]["处理结果"].ToString();
                    model.备注 = data.Rows[i]["备注"].ToString();
                    model.审核信息 = data.Rows[i]["审核意见"].ToString();
                    model.机构 = data.Rows[i]["机构"].ToString();
                    model.名称 = data.Rows[i]["名称"].ToString();
                    model.分派时间 = data.Rows[i]["分派时间"] == DBNull.Value ? "" : DBTool.ToDateString(data.Rows[i]["分派时间"]);
                    // The value comes from t3.是否结束; null or anything other than 1 becomes 未完成.
                    model.是否完成 = data.Rows[i]["是否完成"] == DBNull.Value ? "未完成" : (Convert.ToInt32(data.Rows[i]["是否完成"]) == 1 ? "完成" : "未完成");
                    // Minutes are divided by 60 and rounded to four places, so 90 minutes gives
                    // 1.5小时; a null duration, which DATEDIFF yields when either time is null,
                    // shows 0小时.
                    model.到场处理时长 = data.Rows[i]["到场处理时长"] == DBNull.Value ? "0小时" : Math.Round(Convert.ToDouble(data.Rows[i]["到场处理时长"]) / 60, 4) + "小时";
                    model.现场维修处理时长 = data.Rows[i]["现场维修处理时长"] == DBNull.Value ? "0小时" : Math.Round(Convert.ToDouble(data.Rows[i]["现场维修处理时长"]) / 60, 4) + "小时";
                    model.工单处理总时长 = data.Rows[i]["工单处理总时长"] == DBNull.Value ? "0小时" : Math.Round(Convert.ToDouble(data.Rows[i]["工单处理总时长"]) / 60, 4) + "小时";
                    rsList.Add(model);
                }
            }

            return rsList;
        }
        /// <summary>
        /// 工业污染上报次数统计
        /// </summary>
        public List<EventTypeStatModel> GetIndustryEventStatisticList(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<EventTypeStatModel> rsList = new List<EventTypeStatModel>();

            string sql = "";
            string queryStr = @"select 事件主表,事件名称 
                      from 工单事件配置表 where 是否上报=1 and (是否发起=0 or 是否发起 = 2) and 事件名称='警情上报'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(queryStr, out errMsg);
            if (dt == null || !string.IsNullOrEmpty(errMsg)) throw new Exception(errMsg);
            queryStr = @"select 事件名称,上报人名称,上报时间,上报人部门";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow drs = dt.Rows[i];
                queryStr += " from " + drs["事件主表"].ToString() + " where 事件名称 = '" + drs["事件名称"].ToString() + "' " +
                            "and 上报人名称 is not null and  上报人名称<>''  ";
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    DateTime dtimeFrom = Convert.ToDateTime(dateFrom);
                    DateTime dtimeTo = Convert.ToDateTime(dateTo);
                    DateTime dTo = dtimeTo.AddDays(1);
                    // Same window rule as the general count: strict > on the start, and the end
                    // date moved one day forward with a strict <.
                    queryStr += string.Format(" and 上报时间 > '{0}' and 上报时间 < '{1}' ", dtimeFrom.ToString(), dTo.ToString());
                }
                queryStr += " and (是否删除 is null or 是否删除 <> 1) and 事件状态 != '无效'";
                if (i + 1 >= dt.Rows.Count) { break; }

                queryStr += " union all select 事件名称,上报人名称,上报时间,上报人部门";
            }
            // Groups the unioned 警情上报 reports by reporter name, giving one count per person.
            sql = string.Format("select T1.上报人名称,COUNT(T1.上报人名称) 事件总数 from ({0}) T1 group by T1.上报人名称", queryStr);
            DataTable dtData = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt != null && dt.Rows.Count > 0)
            {
                int nSum = 0;
                foreach (DataRow dr in dtData.Rows)
                {
                    EventTypeStatModel taskModel = new EventTypeStatModel();
                    taskModel.ReporterName = dr["上报人名称"].ToString();
                    taskModel.StatNum = dr["事件总数"].ToString();
                    int nStatNum = 0;
                    int.TryParse(taskModel.StatNum, out nStatNum);
                    nSum += nStatNum;
                    rsList.Add(taskModel);
                }
                // Appends the 总计 row with ReporterID "0" and the summed counts once at least one
                // reporter row exists.
                if (rsList.Count != 0)
                {
                    EventTypeStatModel taskModel = new EventTypeStatModel();
                    taskModel.ReporterID = "0";
                    taskModel.ReporterName = "总计";
                    taskModel.StatNum = nSum.ToString();
                    rsList.Add(taskModel);
                }
            }
            else
            {
                // Status and message mirror the general per-reporter count.
                statusCode = "2002";
                errMsg = "EX2002：未查询到人员上报事件数据";
            }
            return rsList;
        }
        /// <summary>
        /// 本年度上报情况统计
        /// </summary>
        public List<EventTypeStatModel> QueryThisYearReportEventInfo(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<EventTypeStatModel> rsList = new List<EventTypeStatModel>();
            // The bounds are year-01-01 and year-12-31 text, compared inclusively with the
            // yyyy-mm-dd text of 上报时间, so reports on the last day of the year are included.
            string dateFrom = DateTime.Now.Year.ToString() + "-01-01";
            string dateTo = DateTime.Now.Year.ToString() + "-12-31";
            string sql = "";
            string queryStr = @"select 事件主表,事件名称 
                      from 工单事件配置表 where 是否上报=1 and (是否发起=0 or 是否发起 = 2) and 事件名称='警情上报'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(queryStr, out errMsg);
            if (dt == null || !string.IsNullOrEmpty(errMsg)) throw new Exception(errMsg);
            queryStr = @"select  事件名称 ,上报人名称, Convert(varchar(10), 上报时间, 120)上报日期, MONTH(上报时间) as 月份";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow drs = dt.Rows[i];
                queryStr += " from " + drs["事件主表"].ToString() + " where 事件名称 = '" + drs["事件名称"].ToString() + "' " +
                                           "and 上报人名称 is not null and  上报人名称<>''  ";
                // Both bounds are always set above, so this condition always holds.
                if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
                {
                    DateTime dtimeFrom = Convert.ToDateTime(dateFrom);
                    DateTime dtimeTo = Convert.ToDateTime(dateTo);

                    queryStr += string.Format(" and Convert(varchar(10), 上报时间, 120) >= '{0}' and Convert(varchar(10), 上报时间, 120) <= '{1}' ",
                        dateFrom, dateTo);
                }

                queryStr += " and (是否删除 is null or 是否删除 <> 1) and 事件状态 != '无效'";
                if (i + 1 >= dt.Rows.Count) { break; }

                queryStr += " union all select 事件名称 ,上报人名称, Convert(varchar(10), 上报时间, 120)上报日期, MONTH(上报时间) as 月份";
            }
            // Grouping by MONTH gives at most twelve rows, keyed 1 to 12.
            sql = string.Format(@"select T1.月份, COUNT(T1.月份)事件总数 from ({0}) T1 " +
                                    " group by  T1.月份 ORDER BY T1.月份", queryStr);
            DataTable dtData = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // The keys are unpadded strings because the integer returned by MONTH prints without a
            // leading zero, so month 3 reads "3".
            string[] strTmpList = new string[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12" };
            // The twelve-month list is built only when some month has data; otherwise the list is
            // returned empty with EX0002.
            if (dtData != null && dtData.Rows.Count > 0)
            {
                for (int i = 0; i < strTmpList.Length; i++)
                {
                    EventTypeStatModel taskModel = new EventTypeStatModel();
                    taskModel.ReportTime = strTmpList[i];
                    // The same first-match-then-break pattern as the daily grid: with data only in
                    // months 3 and 7, twelve rows come back and only those two are non-zero.
                    foreach (DataRow dr in dtData.Rows)
                    {
                        if (dr["月份"].ToString() == strTmpList[i])
                        {
                            taskModel.StatNum = dr["事件总数"].ToString();
                            break;
                        }
                        taskModel.StatNum = "0";
                    }
                    rsList.Add(taskModel);
                }
            }
            else
            {
                statusCode = "EX0002";
                errMsg = "未查询到事件上报数据";
            }
            return rsList;
        }

        /// <summary>
        /// Doubles every single quote so a value stays inside a '…' literal, e.g. a'b becomes a''b;
        /// other characters pass through unchanged and null returns null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Runs "select top 0 * from (query) T" to get the result's column schema without any rows;
        /// returns false when that query reports an error, and otherwise requires every
        /// comma-separated, trimmed sort field to be a column name, so "A desc" fails because the
        /// direction is not a column.
        /// </summary>
        private static bool IsResultColumn(string query, string sortFields)
        {
            string err;
            DataTable schema = DatabaseHelper.Instance.ExecuteDataTable(string.Format("select top 0 * from ({0}) T", query), out err);
            if (schema == null || !string.IsNullOrEmpty(err)) return false;
            return sortFields.Split(',').All(f => schema.Columns.Contains(f.Trim()));
        }
    }
}
