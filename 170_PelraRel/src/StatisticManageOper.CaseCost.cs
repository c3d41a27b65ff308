/*
 * Builds and runs SQL for three statistics reports: a case cost list for printing, per-department
 * case counts with a total row, and per-operator valve open and close counts with a total row. For
 * the cost list, GetCaseCostSql reads the workflow configuration tables to find the process table
 * behind each event type's repair or handling node. It builds one select per such table, lets
 * GetQueryConditionforCaseCostSql append that table's filters, and unions the selects.
 * GetQueryTimeCondition and GetDrawbackOverCaseSql supply the time filters and rollback counts
 * that GetDepartCaseListInfo joins onto the department list. Time ranges come from a year and
 * month plus the dictionary value 查询统计起始日, the day on which a statistics period starts. Results
 * are reported through the statusCode and errMsg out parameters, and request values are quoted
 * into the SQL text with single quotes doubled by EscapeSqlValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Robot;
using CityServer.Lawer;
using System.Data.Common;
using System.Text.RegularExpressions;
using CityWorkFlow.Module;
using PelraRel;

namespace PelraRel
{
    /// <summary>
    /// 统计管理操作类
    /// </summary>
    public partial class StatisticManageOper
    {
        /// <summary>
        /// 打印用的工单花费列表信息
        /// </summary>
        public List<CaseCostInfo> PrintCaseCostListInfo(string direction, string sortFields, string year, string month,
            string dateFrom, string dateTo, string timeInfo, string eventType, string eventState, string caseState, string station,
            out string statusCode, out string errMsg)
        {
            //初始化
            statusCode = "0000";
            errMsg = "";
            List<CaseCostInfo> caselist = new List<CaseCostInfo>();

            // The returned text is a union of one select per configured process table, and its
            // statusCode and errMsg values carry over into this method's out parameters.
            string sql = GetCaseCostSql(year, month, dateFrom, dateTo, timeInfo, eventType, eventState, caseState, station, out statusCode, out errMsg);

            // Sort text is accepted only when it consists of word characters, whitespace, commas
            // and dots, for example "上报时间, t1.工单编号". Since .NET \w also matches Chinese
            // characters, Chinese column names pass; anything else gets no order by at all.
            if (!string.IsNullOrEmpty(sortFields) && Regex.IsMatch(sortFields, @"^[\w\s,\.]+$"))
            {
                // The clause lands after the last select of the union, so it sorts the combined
                // rows of every process table.
                sql += " order by " + sortFields;
                // The direction is appended only when it is asc or desc in any letter case; other
                // values leave the database default ordering.
                if (direction.ToLower() == "desc" || direction.ToLower() == "asc")
                {
                    sql += " " + direction;
                }
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // An empty result counts as failure here (code 1003), so the caller cannot tell "no
            // rows" apart from a query error.
            if (dt == null || errMsg != "" || dt.Rows.Count < 1)
            {
                statusCode = "1003";
                errMsg += errMsg;
                return caselist;
            }

            foreach (DataRow dr in dt.Rows)
            {
                // The column names read below must match the aliases produced by GetCaseCostSql,
                // such as 口径, 处理方式 and 造成原因, which every branch of the union supplies.
                try
                {
                    CaseCostInfo m = new CaseCostInfo();
                    // Only the date part of 上报时间 is kept, as yyyy-MM-dd.
                    m.reportDate = DBTool.ToDateString(dr["上报时间"], "yyyy-MM-dd");
                    m.eventNo = dr["事件编号"].ToString();
                    m.caseNo = dr["工单编号"].ToString();
                    m.station = dr["处理站点"].ToString();
                    m.eventType = dr["事件类型"].ToString();
                    m.eventAddress = dr["事发地址"].ToString();
                    m.userTel = dr["用户电话"].ToString();
                    m.dealCodition = dr["更新状态"].ToString();
                    m.eventSource = dr["事件来源"].ToString();
                    m.caliber = dr["口径"].ToString();
                    m.dealMethod = dr["处理方式"].ToString();
                    m.dealReason = dr["造成原因"].ToString();
                    caselist.Add(m);
                }
                catch (Exception ex)
                {
                    // A row that fails to map is skipped and its message appended to errMsg, while
                    // the remaining rows are still returned.
                    errMsg += ex.Message;
                    continue;
                }
            }

            return caselist;
        }

        /// <summary>
        /// 获取工单花费表的查询语句
        /// </summary>
        public string GetCaseCostSql(string year, string month,
            string dateFrom, string dateTo, string timeInfo, string eventType, string eventState, string caseState, string station,
            out string statusCode, out string errMsg)
        {
            string eventTypeStr = "";
            string sql = "";
            string caseCostSql = "";
            statusCode = "0000";
            errMsg = "";

            // An empty filter or one containing 全部 falls back to this fixed list of eight event
            // names.
            if (string.IsNullOrWhiteSpace(eventType) || eventType.Contains("全部"))
            {
                eventTypeStr = "'阀门问题','阀门井问题','消防栓问题','管段漏水问题','爆管事件','水压问题','水质问题','移表任务'";//20180922 统计报表配置化
            }
            else
            {
                // A comma list such as "阀门问题,水压问题" becomes "'阀门问题','水压问题'". A trailing comma
                // yields an extra '' entry that matches no event name.
                string[] eventTypes = eventType.Split(new char[] { ',' });
                for (int i = 0; i < eventTypes.Length; i++)
                {
                    eventTypeStr += "'" + EscapeSqlValue(eventTypes[i]) + "'";
                    if (i + 1 < eventTypes.Length)
                    {
                        eventTypeStr += ",";
                    }
                }
            }
            //查询 根据事件名称关联处理过程表
            sql = string.Format(@"select t1.事件名称,t1.事件主表,t2.流程名称,t2.节点名称,t2.表名
                                  from 工单事件流程配置表 t
                                  join 工单事件配置表 t1 on t.业务类型 = t1.业务类型 and t.事件名称 = t1.事件名称
                                  join 工单流程节点配置表 t2 on t.流程名称 = t2.流程名称
                                  where 1=1 and t.事件名称 in ({0}) and (t2.节点名称 = '维修' or t2.节点名称 = '维修处理'   or t2.节点名称 = '现场维修'  
                                  or t2.节点名称 = '事件处理' or t2.节点名称 = '现场处理')", eventTypeStr); //20180922 统计报表配置化

            DataTable selectDt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // With no matching configuration the method returns an empty string with code 1003,
            // and the caller then runs that empty text.
            if (selectDt == null || errMsg != "" || selectDt.Rows.Count < 1)
            {
                statusCode = "1003";
                errMsg += errMsg;
                return caseCostSql;
            }

            // Three column templates follow. sql1 serves repair tables and renames 维修时间 to 处理时间.
            // sql3 serves pressure and quality tables and keeps 处理时间 with a blank 口径. sql5 serves
            // meter relocation and renames 移表时间. Every finished branch must end with the same 14
            // columns, because union all needs matching column counts.
            string sql1 = "select 上报时间,处理站点,事件来源,t1.事件编号,t1.工单编号,事件类型,事发地址,用户电话,t.更新状态,到场时间,维修时间 处理时间";
            string sql3 = "select 上报时间,处理站点,事件来源,t1.事件编号,t1.工单编号,事件类型,事发地址,用户电话,t.更新状态,到场时间,处理时间,'' 口径,处理方式";
            string sql5 = "select 上报时间,处理站点,事件来源,t1.事件编号,t1.工单编号,事件类型,事发地址,用户电话,t.更新状态,到场时间,移表时间 处理时间,'' 口径,'' 处理方式,'' 造成原因";
            List<string> dealDetailSql = new List<string>();
            for (int i = 0; i < selectDt.Rows.Count; i++)
            {//遍历事件流程节点
                string selectSql = "";
                DataRow dr = selectDt.Rows[i];
                // The first two checks stand alone and the third starts an else-if chain. For
                // 移表过程表 and 水压处理过程表 the chain matches nothing, so each listed table still ends
                // with exactly one template.
                if (dr["表名"].ToString().Equals("移表过程表"))
                {
                    selectSql = sql5;
                }
                if (dr["表名"].ToString().Equals("水压处理过程表"))
                {
                    // The pressure table gets a blank 造成原因, while the combined quality and
                    // pressure table below selects its own 造成原因 column.
                    selectSql = sql3 + ",'' 造成原因";
                }
                if (dr["表名"].ToString().Equals("水质水压处理过程表"))
                {
                    selectSql = sql3 + ", 造成原因";
                }
                else if (dr["表名"].ToString().Equals("供水管道维修过程表"))
                {
                    // Pipe repair reports the replaced pipe diameter as 口径 and the repair method
                    // as 处理方式, with no cause column.
                    selectSql = sql1 + " ,换管口径 口径,维修方式 处理方式, '' 造成原因";
                }
                else if (dr["表名"].ToString().Equals("阀门维修过程表"))
                {
                    // Valve repair is the only sql1 branch that reads a real 造成原因.
                    selectSql = sql1 + " ,换阀口径 口径,维修方式 处理方式, 造成原因";
                }
                else if (dr["表名"].ToString().Equals("一般设备维修过程表"))
                {
                    selectSql = sql1 + " , '' 口径,维修方式 处理方式, '' 造成原因";
                }

                // t is the event's main table and t1 the case status table joined by event number.
                // t2 is the process table joined by case number. Left joins keep events that have
                // no case or no process record yet.
                selectSql += @" from {0} t left join 工单流程状态表 t1 on t.事件编号=t1.事件编号
                              left join {1} t2 on t1.工单编号=t2.工单编号 where 1=1 ";

                // Both table names come from the configuration query and are inserted as they
                // stand.
                selectSql = string.Format(selectSql, dr["事件主表"].ToString(), dr["表名"].ToString());
                // Filters are added per table because the column behind a 处理时间 filter differs per
                // process table.
                selectSql = GetQueryConditionforCaseCostSql(selectSql, dr["表名"].ToString(), year, month, dateFrom, dateTo, timeInfo, eventType, eventState, caseState, station, out statusCode, out errMsg);
                dealDetailSql.Add(selectSql);

            }
            // Joined with union all, so an event reached through several matching nodes appears
            // once per node.
            return string.Join(" union all ", dealDetailSql);
        }

        /// <summary>
        /// Appends time, event state, case state and station filters to one process-table select.
        /// When no statistics start day is configured, it returns null with code 4001 instead.
        /// </summary>
        public string GetQueryConditionforCaseCostSql(string sql, string table,
            string year, string month,
            string dateFrom, string dateTo, string timeInfo, string eventType, string eventState, string caseState, string station,
            out string statusCode, out string errMsg)
        {
            string sql2 = sql;
            statusCode = "0000";
            errMsg = "";

            //处理时间范围
            int dateStart = DBTool.ToInt(WorkFlowSupport.getDataDictValue("查询统计起始日"));
            //防止变量未赋值,无法使用
            if (dateStart == 0)
            {
                // A start day of 0 ends the method here with a configuration error.
                statusCode = "4001";
                errMsg = "EX4001：请配置查询统计起始日";
                return null;
            }
            // A year alone, with no explicit dates, means a whole statistics year or month is
            // derived from the start day.
            if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom)
                && string.IsNullOrWhiteSpace(dateTo))
            {
                if (string.IsNullOrWhiteSpace(month))
                {
                    // Days above 15 start the year in the previous December. For example, day 22
                    // and year Y give Y-1 December 22 to Y December 22. Day 5 gives Y January 5 to
                    // Y+1 January 5.
                    dateFrom = (dateStart > 15 ? DBTool.ToDateString(Convert.ToDateTime(year + "-12-" + dateStart).AddYears(-1)) : (year + "-01-" + dateStart));
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddYears(1));
                }
                else
                {
                    // The month range follows the same rule. For example, day 22 and month 3 give
                    // February 22 to March 22 of that year, while day 5 gives March 5 to April 5.
                    dateFrom = (dateStart > 15 ? DBTool.ToDateString(Convert.ToDateTime(year + "-" + month + "-" + dateStart).AddMonths(-1)) : DBTool.ToDateString(year + "-" + month + "-" + dateStart));
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddMonths(1));
                }
            }
            else
            {
                // An explicit end date is moved one day later so that records on the end day
                // itself fall inside the between range.
                dateTo = DBTool.ToDateString(Convert.ToDateTime(dateTo).AddDays(1));
            }

            // The time column name is inserted into the SQL text unquoted, so it must be a single
            // word.
            if (!string.IsNullOrWhiteSpace(timeInfo) && Regex.IsMatch(timeInfo, @"^\w+$"))
            {
                // The generic name 处理时间 is turned into this table's real column: 处理时间 for the two
                // pressure tables, 移表时间 for relocation, and 维修时间 for repair tables. These match
                // the columns the templates renamed.
                if (timeInfo.Equals("处理时间"))
                {
                    if (table.Equals("水压处理过程表") || table.Equals("水质水压处理过程表"))
                    {
                        timeInfo = "处理时间";
                    }
                    else if (table.Equals("移表过程表"))
                    {
                        timeInfo = "移表时间";
                    }
                    else
                    {
                        timeInfo = "维修时间";
                    }
                }

                sql2 += " and (";
                // Both bounds are inclusive, and the end was already pushed one day forward, so
                // midnight of the following day also matches.
                sql2 += string.Format("({2} between '{0}' and '{1}')", DBTool.ToDateString(dateFrom, "yyyy-MM-dd "), DBTool.ToDateString(dateTo, "yyyy-MM-dd"), timeInfo);
                // Rows whose time column is still null are also counted when their report time
                // falls in the range and the case's 是否结束 is 2.
                sql2 += " or (" + timeInfo + " is null and 上报时间 between '" + DBTool.ToDateString(dateFrom, "yyyy-MM-dd ") + "' and '" + DBTool.ToDateString(dateTo, "yyyy-MM-dd")
           + "' and t1.是否结束 = 2)";
                sql2 += ")";
            }


            //事件状态 结束 关闭 无效
            if (string.IsNullOrWhiteSpace(eventState) || eventState.Contains("全部"))
            {
                //事件状态   待处理 处理中 已处理  无效
                string eventStateStr = "'待处理','处理中','无效','已处理'";
                // Without a state filter, only these four event states are included.
                sql2 += string.Format(@" and 事件状态 in ({0})", eventStateStr);
            }
            else
            {
                string eventstateStr = "";
                string[] eventstates = eventState.Split(new char[] { ',' });
                for (int i = 0; i < eventstates.Length; i++)
                {
                    // Each state is escaped and quoted the same way as the event types above.
                    eventstateStr += "'" + EscapeSqlValue(eventstates[i]) + "'";
                    if (i + 1 < eventstates.Length)
                    {
                        eventstateStr += ",";
                    }
                }
                sql2 += string.Format(@" and 事件状态 in ({0})", eventstateStr);
            }

            //工单状态
            int caseStateValue;
            // A case state that is not an integer is ignored rather than rejected.
            if (!string.IsNullOrWhiteSpace(caseState) && int.TryParse(caseState, out caseStateValue))
            {
                sql2 += string.Format(@" and 是否结束={0}", caseStateValue);
            }

            //班组
            if (!string.IsNullOrWhiteSpace(station))
            {
                // The station must match exactly.
                sql2 += string.Format(@" and 处理站点='{0}'", EscapeSqlValue(station));
            }
            return sql2;
        }

        /// <summary>
        /// 按部门获取工单统计信息 用于按部门工单统计列表导出2
        /// 工单流程分为需要回退到上一流程的流程
        /// 1、回退工单数只包括到场回退和事件处理回退数
        /// 2、关闭工单数不包括关闭过程表中的事件
        /// 3、查询类型（事件名称）参数可以为空，为空时使用工单事件配置表中可上报的事件
        /// </summary>
        public List<DepartCaseStatisicInfo> GetDepartCaseListInfo(string direction, string sortFields,
            string year, string month,
            string dateFrom, string dateTo, string eventType,
            out string statusCode, out string errMsg)
        {
            //初始化
            statusCode = "0000";
            errMsg = "";
            string jhusName = "";
            List<DepartCaseStatisicInfo> jhUsList = new List<DepartCaseStatisicInfo>();
            // The department list (FLOW_GROUPS with 类型=1) is the left side of the final join, so
            // only departments listed there can appear in the result.
            string sqlGroups = " select 名称 部门名称 from FLOW_GROUPS where 类型=1";
            // Reportable event types are those with 是否上报=1 and 是否发起 of 0 or 2; GIS属性上报 is included
            // regardless of 是否发起.
            string sqlType = @"select 事件主表,事件名称 
                      from 工单事件配置表 where 是否上报=1 and (是否发起=0 or 是否发起 = 2 or 事件名称 = 'GIS属性上报')";
            if (!string.IsNullOrEmpty(eventType))
            {
                sqlType += string.Format(" and 事件名称 in ({0})",
                  string.Join(",", eventType.Split(new char[] { ',' }).Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
                // jhusName holds the comma-separated event names used by the case-level counts
                // further down.
                jhusName = eventType;
            }
            DataTable typeDt = DatabaseHelper.Instance.ExecuteDataTable(sqlType, out errMsg);
            // Unlike the other failures in this class, a failed or empty type lookup throws
            // instead of returning a status code.
            if (typeDt == null || typeDt.Rows.Count < 1 || !string.IsNullOrEmpty(errMsg)) throw new Exception(errMsg);
            if (string.IsNullOrEmpty(eventType))
            {
                // With no filter given, the names come from every configured type, joined with
                // commas.
                for (int i = 0; i < typeDt.Rows.Count; i++)
                {
                    DataRow dr = typeDt.Rows[i];
                    jhusName += dr["事件名称"].ToString();
                    if (i + 1 < typeDt.Rows.Count)
                    {
                        jhusName += ",";
                    }
                }
            }

            string sql = "select 上报人部门,事件编号,上报时间,事件名称,是否删除";
            // Each main table contributes one select. A separator and the next select are appended
            // only between tables, so tables A and B give "select … from A where … union all
            // select … from B where …".
            for (int i = 0; i < typeDt.Rows.Count; i++)
            {
                DataRow dr = typeDt.Rows[i];
                sql += " from " + dr["事件主表"].ToString() + @" where 1=1 and 上报人名称 is not null and  上报人名称<>''  ";
                if (i + 1 >= typeDt.Rows.Count)
                {
                    break;
                }
                else
                {
                    sql += " union all select 上报人部门,事件编号,上报时间,事件名称,是否删除 ";
                }
            }
            // Counts reported events per reporter department, skipping 水厂事件上报 and rows marked
            // deleted. A null 是否删除 still counts.
            sql = string.Format(@"select 上报人部门,count(*)上报事件数 from ({0})t  where 1=1 and 事件名称 <> '水厂事件上报' and (是否删除 <> 1 or 是否删除 is null) ", sql);
            // If no start day is configured, GetQueryTimeCondition returns null, and concatenating
            // null adds nothing, so no time filter is applied.
            sql += GetQueryTimeCondition("", year, month, dateFrom, dateTo, "上报时间");
            sql += @" group by 上报人部门";

            string sql2 = "select 上报人部门,事件编号,上报时间,事件名称,是否删除";
            for (int i = 0; i < typeDt.Rows.Count; i++)
            {
                DataRow dr = typeDt.Rows[i];
                // Same union as above, restricted to events in state 无效.
                sql2 += " from " + dr["事件主表"].ToString() + @" where 1=1 and 上报人名称 is not null and  上报人名称<>'' and 事件状态='无效' ";
                if (i + 1 >= typeDt.Rows.Count)
                {
                    break;
                }
                else
                {
                    sql2 += " union all select 上报人部门,事件编号,上报时间,事件名称,是否删除 ";
                }
            }
            sql2 = string.Format(@"select 上报人部门,count(*)失效事件数 from ({0})t where 1=1  and 事件名称 <> '水厂事件上报' and (是否删除 <> 1 or 是否删除 is null) ", sql2);
            sql2 += GetQueryTimeCondition("", year, month, dateFrom, dateTo, "上报时间");
            sql2 += @" group by 上报人部门";

            string sql3 = "select 上报人部门,事件编号";
            for (int i = 0; i < typeDt.Rows.Count; i++)
            {
                DataRow dr = typeDt.Rows[i];
                // In this union the time filter sits inside each branch rather than on the outer
                // query.
                sql3 += " from " + dr["事件主表"].ToString() + @" where 1=1 and 事件状态 = '已处理' and 上报人部门 is not null and  上报人部门<>'' ";
                sql3 += GetQueryTimeCondition("", year, month, dateFrom, dateTo, "上报时间");
                if (i + 1 >= typeDt.Rows.Count)
                {
                    break;
                }
                else
                {
                    sql3 += " union all select 上报人部门,事件编号";
                }
            }
            // Keeps processed events that have no case status row, meaning events closed before
            // any case was created.
            sql3 = string.Format(@"select 上报人部门,count(*)关闭事件数无到场 from ({0})t left join 工单流程状态表 t1 on t.事件编号=t1.事件编号
                          where 1=1 and t1.事件编号 is null and t1.工单编号 is null ", sql3);
            sql3 += " group by 上报人部门";

            // Counts of cases rolled back at the arrival node, credited to the department that did
            // the rollback.
            string sql4 = GetDrawbackOverCaseSql(jhusName, year, month, dateFrom, dateTo, "已到场");
            // Counts of cases rolled back at each event's handling node.
            string sql5 = GetDrawbackOverCaseSql(jhusName, year, month, dateFrom, dateTo, "已处理");

            // In-progress cases are matched to a department through the group, role and user
            // tables by handler name. A handler in several departments adds the case to each of
            // them.
            string sql6 = string.Format(@" select t1.工单编号,活动名称,承办人,承办时间,机构
                                                  FROM FLOWDOINGCASE t
                                                  join 工单流程状态表 t1 on t.案件编号 =t1.工单编号 
                                                  join
                                                  (select distinct groups.名称 机构,users.名称 人员  from  FLOW_GROUPS groups
                                                  , [FLOW_USER_ROLE] role , [FLOW_USERS] users  
                                                  where groups.类型=1 and groups.机构ID = role.机构ID and role.用户ID = users.用户ID)t2 on t.承办人=t2.人员
                                                  where 1=1 and 事件名称  in ({0}) and t1.是否结束=0 and t1.结束时间 is null", string.Join(",", jhusName.Split(new char[] { ',' }).Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            // The time window applies to when the case was taken on (承办时间).
            sql6 += GetQueryTimeCondition("", year, month, dateFrom, dateTo, "承办时间");
            string sql7 = string.Format(@"select 机构 在办人部门,count(*)在办工单数 from ({0})t 
                            where 1=1 group by 机构", sql6);

            // ROW_NUMBER ordered by time descending keeps only the latest history record of each
            // finished case (是否结束=1), and that operator's department is credited with the
            // completion.
            string sql8 = string.Format(@"select t.节点名称,t.工单编号,t.操作人部门 完成人部门,t.操作时间  from
                                                (select t.节点名称,t.工单编号,t.操作人部门,t.操作时间 ,
                                                ROW_NUMBER() over(partition by t.工单编号 order by 操作时间 desc) row_num 
                                                from 工单历史操作记录表 t )t join 工单流程状态表 t1 
                                                on t.工单编号 =t1.工单编号 and 事件名称  in ({0})
                                                where 1=1 and t1.是否结束=1  and row_num=1", string.Join(",", jhusName.Split(new char[] { ',' }).Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            // The time filter applies to that latest operation's time.
            sql8 += GetQueryTimeCondition("", year, month, dateFrom, dateTo, "操作时间");
            sql8 = string.Format(@"select 完成人部门,count(*)正常结束工单数 from ({0})t group by 完成人部门", sql8);

            // Each count is left-joined by department name. The where clause drops departments
            // whose counts are all zero or missing, because a null compared with > 0 is not true.
            string sql9 = string.Format(
                @"select t.部门名称,t1.上报事件数,t2.失效事件数,t3.关闭事件数无到场,t4.回退结束工单数已到场,t5.回退结束工单数已处理,t6.在办工单数,t7.正常结束工单数
                                              from ({0})t left join ({1})t1 on t.部门名称=t1.上报人部门
                                              left join ({2})t2 on t.部门名称=t2.上报人部门
                                              left join ({3})t3 on t.部门名称=t3.上报人部门
                                              left join ({4})t4 on t.部门名称=t4.到场人部门
                                              left join ({5})t5 on t.部门名称=t5.处理人部门
                                              left join ({6})t6 on t.部门名称=t6.在办人部门
                                              left join ({7})t7 on t.部门名称=t7.完成人部门
                                              where 上报事件数>0 or 失效事件数>0 or 关闭事件数无到场>0 or 回退结束工单数已到场>0 or 回退结束工单数已处理>0 or 在办工单数>0 or 正常结束工单数>0
                                              ", sqlGroups, sql, sql2, sql3, sql4, sql5, sql7, sql8);
            DataTable callBackDt = DatabaseHelper.Instance.ExecuteDataTable(sql9, out errMsg);
            // When no department has activity, the list comes back empty with code 1003 and
            // without a 总计 row.
            if (callBackDt == null || errMsg != "" || callBackDt.Rows.Count < 1)
            {
                statusCode = "1003";
                errMsg += errMsg;
                return jhUsList;
            }
            // ca accumulates every column across the rows and is added last as the 总计 row.
            DepartCaseStatisicInfo ca = new DepartCaseStatisicInfo();
            foreach (DataRow dr in callBackDt.Rows)
            {
                try
                {
                    DepartCaseStatisicInfo m = new DepartCaseStatisicInfo();
                    m.部门名称 = dr["部门名称"].ToString();
                    m.上报事件数 = DBTool.ToInt(dr["上报事件数"]);
                    m.失效事件数 = DBTool.ToInt(dr["失效事件数"]);
                    m.关闭事件数无到场 = DBTool.ToInt(dr["关闭事件数无到场"]);
                    m.回退结束工单数已到场 = DBTool.ToInt(dr["回退结束工单数已到场"]);
                    m.回退结束工单数已处理 = DBTool.ToInt(dr["回退结束工单数已处理"]);
                    m.进行中工单数 = DBTool.ToInt(dr["在办工单数"]);
                    m.正常结束工单数 = DBTool.ToInt(dr["正常结束工单数"]);
                    ca.上报事件数 += DBTool.ToInt(dr["上报事件数"]);
                    ca.失效事件数 += DBTool.ToInt(dr["失效事件数"]);
                    ca.关闭事件数无到场 += DBTool.ToInt(dr["关闭事件数无到场"]);
                    ca.回退结束工单数已到场 += DBTool.ToInt(dr["回退结束工单数已到场"]);
                    ca.回退结束工单数已处理 += DBTool.ToInt(dr["回退结束工单数已处理"]);
                    ca.进行中工单数 += DBTool.ToInt(dr["在办工单数"]);
                    ca.正常结束工单数 += DBTool.ToInt(dr["正常结束工单数"]);
                    jhUsList.Add(m);
                }
                catch (Exception ex)
                {
                    errMsg += ex.Message;
                    continue;
                }
            }
            ca.部门名称 = "总计";
            jhUsList.Add(ca);
            return jhUsList;
        }

        /// <summary>
        /// 添加时间范围查询条件
        /// </summary>
        public string GetQueryTimeCondition(string sql, string year, string month,
            string dateFrom, string dateTo, string timeInfo)
        {
            // Uses the same date derivation as GetQueryConditionforCaseCostSql but returns only "
            // and column between …" appended to sql. Every caller in this class passes an empty
            // sql.
            string sql2 = sql;
            //处理时间范围
            int dateStart = DBTool.ToInt(WorkFlowSupport.getDataDictValue("查询统计起始日"));
            //防止变量未赋值,无法使用
            if (dateStart == 0)
            {
                // A missing start day returns null, and callers concatenating the result then get
                // no time filter.
                return null;
            }
            if (!string.IsNullOrWhiteSpace(year) && string.IsNullOrWhiteSpace(dateFrom)
                && string.IsNullOrWhiteSpace(dateTo))
            {
                if (string.IsNullOrWhiteSpace(month))
                {
                    dateFrom = (dateStart > 15 ? DBTool.ToDateString(Convert.ToDateTime(year + "-12-" + dateStart).AddYears(-1)) : (year + "-01-" + dateStart));
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddYears(1));
                }
                else
                {
                    dateFrom = (dateStart > 15 ? DBTool.ToDateString(Convert.ToDateTime(year + "-" + month + "-" + dateStart).AddMonths(-1)) : DBTool.ToDateString(year + "-" + month + "-" + dateStart));
                    dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddMonths(1));
                }
            }
            else
            {
                // With explicit dates the end moves one day later so the end day is included.
                dateTo = DBTool.ToDateString(Convert.ToDateTime(dateTo).AddDays(1));
            }

            if (!string.IsNullOrWhiteSpace(timeInfo) && Regex.IsMatch(timeInfo, @"^\w+$"))
            {
                // Unlike the case cost filter, rows with a null time column are not added back
                // here.
                sql2 += string.Format(" and {2} between '{0}' and '{1}'", DBTool.ToDateString(dateFrom, "yyyy-MM-dd "), DBTool.ToDateString(dateTo, "yyyy-MM-dd"), timeInfo);
            }

            return sql2;
        }

        /// <summary>
        /// 获取关闭过程表SQL，到场回退、处理回退工单数功能所需
        /// </summary>
        public string GetDrawbackOverCaseSql(string eventNameStr, string year, string month, string dateFrom, string dateTo,
            string timeInfo = "")
        {
            string sql = "";
            // The event names are split on commas and mapped below to the node at which a rollback
            // counts as a processing rollback.
            string[] str1 = eventNameStr.Split(new char[] { ',' });
            List<string> dealDetailSql = new List<string>();
            List<string> dealDetailSql1 = new List<string>();
            List<string> cn = new List<string>();
            //生成事件名称和该过程表节点名称匹配列表oldTabname
            for (int i = 0, j = 0; i < str1.Length; i++)
            {
                string oldTabname = "";
                // Each known event name appends its node name to dealDetailSql and itself to
                // dealDetailSql1 at the same index. Names not listed are left out of the 已处理
                // count.
                switch (str1[i])
                {
                    case "爆管事件":
                        oldTabname = "维修";
                        dealDetailSql.Add(oldTabname);
                        dealDetailSql1.Add(str1[i]);
                        break;
                    case "阀门井问题":
                        oldTabname = "现场维修";
                        dealDetailSql.Add(oldTabname);
                        dealDetailSql1.Add(str1[i]);
                        break;
                    case "阀门问题":
                        oldTabname = "现场维修";
                        dealDetailSql.Add(oldTabname);
                        dealDetailSql1.Add(str1[i]);
                        break;
                    case "管段漏水问题":
                        oldTabname = "维修处理";
                        dealDetailSql.Add(oldTabname);
                        dealDetailSql1.Add(str1[i]);
                        break;
                    case "水厂事件上报":
                        oldTabname = "事故处理";
                        dealDetailSql.Add(oldTabname);
                        dealDetailSql1.Add(str1[i]);
                        break;
                    case "水压问题":
                        oldTabname = "事件处理";
                        dealDetailSql.Add(oldTabname);
                        dealDetailSql1.Add(str1[i]);
                        break;
                    case "水质问题":
                        oldTabname = "事件处理";
                        dealDetailSql.Add(oldTabname);
                        dealDetailSql1.Add(str1[i]);
                        break;
                    case "违章用水":
                        oldTabname = "处理";
                        dealDetailSql.Add(oldTabname);
                        dealDetailSql1.Add(str1[i]);
                        break;
                    //增加 消防栓 事件 2018.5.3
                    case "消防栓问题":
                        oldTabname = "现场维修";//跟 阀门井 一致
                        dealDetailSql.Add(oldTabname);
                        dealDetailSql1.Add(str1[i]);
                        break;
                    // 20180921 统计报表配置化
                    case "移表任务":
                        oldTabname = "现场处理";
                        dealDetailSql.Add(oldTabname);
                        dealDetailSql1.Add(str1[i]);
                        break;
                    //增加 原水爆管 事件 20180921 统计报表配置化
                    case "原水爆管":
                        oldTabname = "维修处理";
                        dealDetailSql.Add(oldTabname);
                        dealDetailSql1.Add(str1[i]);
                        break;
                }

            }

            //已到场统计
            if (timeInfo.Equals("已到场"))
            {
                // Pressure and quality events are left out of the arrival rollback count.
                for (int i = 0, j = 0; i < str1.Length; i++)
                {
                    if (!str1[i].Equals("水压问题") && !str1[i].Equals("水质问题"))
                    {
                        cn.Add(str1[i]);
                    }
                }
                // If no names remain, the in list becomes ('') and matches no events.
                string value1 = string.Join(",", cn);
                // For cases with 是否结束=2, ROW_NUMBER ascending over backward transfers (移交方向=-1)
                // finds each case's first rollback. A case counts only when that first rollback
                // happened at the 到场 node, and it is credited to the operator's department as
                // 到场人部门.
                sql = string.Format(@"select t.节点名称,t.工单编号,t.操作人部门 到场人部门,t.操作时间  from
                                    (select t.节点名称,t.工单编号,t.操作人部门,t.操作时间 ,
                                    ROW_NUMBER() over(partition by t.工单编号 order by 操作时间 Asc) row_num 
                                    from 工单历史操作记录表 t where 移交方向=-1 )t join 工单流程状态表 t1 
                                    on t.工单编号 =t1.工单编号 and 事件名称  in ({0})
                                    where 1=1 and t1.是否结束=2  and row_num=1 and 节点名称='到场'"
                    , string.Join(",", value1.Split(new char[] { ',' }).Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
                // The time filter applies to the rollback's operation time.
                sql += GetQueryTimeCondition("", year, month, dateFrom, dateTo, "操作时间");
                sql = string.Format(@"select 到场人部门,count(*)回退结束工单数已到场 from ({0})t 
                           where 1=1 ", sql);
                sql += " group by 到场人部门";
            }

            //已处理统计
            if (timeInfo.Equals("已处理"))
            {
                // One select per mapped event is built, each requiring the first rollback to be at
                // that event's own node.
                for (int u = 0; u < dealDetailSql.Count; u++)
                {
                    // The derived table alias T{1} becomes T0, T1 and so on, keeping the unioned
                    // subqueries distinct.
                    sql += string.Format(@"select * from (select t.节点名称,t.工单编号,t.操作人部门,t.操作时间 ,
                                      ROW_NUMBER() over(partition by t.工单编号 order by 操作时间 Asc) row_num from 
                                      工单历史操作记录表 t join 工单流程状态表 t1 on t.工单编号 =t1.工单编号
                                      where 1=1 and 事件名称 ='{0}'and t.移交方向=-1 and t1.是否结束=2)T{1}
                                      where 1=1 and row_num=1  and 节点名称='{2}'"
                  , dealDetailSql1[u], u, dealDetailSql[u]);
                    sql += GetQueryTimeCondition("", year, month, dateFrom, dateTo, "操作时间");
                    ////多个or 条件查询效率相对较低，多查询走索引
                    if (u + 1 < dealDetailSql.Count)
                    {
                        sql += " union all ";
                    }
                }
                // Without any mapped event, this select returns no rows but keeps the outer count
                // query valid.
                if (dealDetailSql.Count == 0)
                {
                    sql = "select '' 操作人部门 where 1=0";
                }
                // The department column is renamed 处理人部门 to match the join in
                // GetDepartCaseListInfo.
                sql = string.Format(@"select 操作人部门 处理人部门,count(*)回退结束工单数已处理 from ({0})t 
                           where 1=1 ", sql);
                sql += " group by 操作人部门";
            }
            // Any timeInfo other than 已到场 or 已处理 returns an empty string.
            return sql;
        }

        /// <summary>
        /// Counts, per operator, how many distinct valves were opened and closed in a period, and
        /// appends a 合计 row. flag selects the period: 1 for explicit dates, 0 for a year, 2 for a
        /// month.
        /// </summary>
        public List<ValveSwitchNumModel> GetValveSwitchNumList(string swTime,
            string dateFrom, string dateTo, string flag,
             out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<ValveSwitchNumModel> list = new List<ValveSwitchNumModel>();
            //处理时间范围
            string dataStart = DBTool.ToString(WorkFlowSupport.getDataDictValue("查询统计起始日"));
            if (string.IsNullOrWhiteSpace(dataStart))
            {
                // Here a missing start day falls back to 22 instead of failing.
                dataStart = "22";
            }
            if (flag == "1")//自定义时间段
            {
                // A custom range covers whole days, from 00:00:00 of the start date to 23:59:59 of
                // the end date.
                dateFrom = dateFrom.Trim() + " 00:00:00";
                dateTo = dateTo.Trim() + " 23:59:59";
            }
            else if (flag == "0")//年计算
            {
                // With start day 22 and year Y, the year runs from Y-1 December 22 to Y December
                // 21 23:59:59. A start day of 15 or less begins on January of Y.
                dateFrom = (DBTool.ToInt(dataStart) > 15 ? DBTool.ToDateString(Convert.ToDateTime(swTime + "-12-" + dataStart).AddYears(-1), "yyy-MM-dd") : (swTime + "-01-" + dataStart));

                dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddYears(1).AddDays(-1), "yyy-MM-dd") + " 23:59:59";

            }
            else if (flag == "2") {//月计算
                // swTime is a year-month here. With start day 22 and month M, the range runs from
                // the 22nd of the previous month to the 21st of M at 23:59:59.
                dateFrom = (DBTool.ToInt(dataStart) > 15 ? DBTool.ToDateString(Convert.ToDateTime(swTime + "-" + dataStart).AddMonths(-1), "yyy-MM-dd") : (swTime + "-" + dataStart));
                dateTo = DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddMonths(1).AddDays(-1), "yyy-MM-dd") + " 23:59:59";

            }
            else
            {
                // Any other flag returns null, not an empty list.
                statusCode = "1004";
                errMsg = "EX1004 : 参数传输有误！";
                return null;
            }

            // t1 lists every person who ever opened or closed a valve, regardless of time. t2 and
            // t3 group by person and valve number first, so the outer count gives distinct valves
            // in the range, not operations. Operators with no activity in the range get empty
            // counts.
            string sql = string.Format(@"select t1.操作人员,t2.开阀门个数,t3.关阀门个数 from (
                                         select distinct 开阀人 as 操作人员 from 阀门开关信息表 where 开阀人 is not null and 开阀人 != ''
                                         union
                                         select distinct 关阀人 as 操作人员 from 阀门开关信息表 where 关阀人 is not null and 关阀人 != ''
                                         ) t1 left join ( select 开阀人,count(*) as 开阀门个数 from 
                                         (select 开阀人,count(阀门编号) as 开阀次数 from 阀门开关信息表 where 开阀时间 >='{0}' and 开阀时间 <= '{1}'
                                         group by 开阀人,阀门编号) T group by 开阀人) t2 on t1.操作人员 = t2.开阀人
                                         left join ( select 关阀人,count(*) as 关阀门个数 from 
                                         (select 关阀人,count(阀门编号) as 关阀次数 from 阀门开关信息表 where 关阀时间 >='{0}' and 关阀时间 <= '{1}'
                                         group by 关阀人,阀门编号) T group by 关阀人) t3 on t1.操作人员 = t3.关阀人", EscapeSqlValue(dateFrom), EscapeSqlValue(dateTo));

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Unlike the other reports, an empty result is not treated as an error here.
            if (dt == null || errMsg != "")
            {
                statusCode = "1001";
                errMsg = "获取开关阀信息失败:" + errMsg;
                return list;
            }
            int sumkaifa = 0;
            int sumguanfa = 0;
            ValveSwitchNumModel m0 = new ValveSwitchNumModel();
            for (int i = 0; i < dt.Rows.Count; i++) {
                ValveSwitchNumModel model = new ValveSwitchNumModel();
                // Row numbers start at 1. The total row added after the loop has a blank number.
                model.序号 = (i+1).ToString();
                model.操作人员 = DBTool.ToString(dt.Rows[i]["操作人员"]);
                model.开阀门个数 = DBTool.ToInt(dt.Rows[i]["开阀门个数"]);
                model.关阀门个数 = DBTool.ToInt(dt.Rows[i]["关阀门个数"]);
                sumkaifa += model.开阀门个数;
                sumguanfa += model.关阀门个数;
                list.Add(model);
            }
            m0.序号 = "";
            m0.操作人员 = "合计";
            m0.开阀门个数 = sumkaifa;
            m0.关阀门个数 = sumguanfa;
            list.Add(m0);
            return list;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Only single quotes are doubled; a null value is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
