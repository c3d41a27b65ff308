/*
 * Builds statistics and ledger reports from work-order, maintenance and patrol tables. Each public
 * method assembles one SQL string, appending a filter clause for each optional argument that is
 * set, and runs it through DatabaseHelper.Instance.ExecuteDataTable. The rows are then mapped into
 * models or string lists, or handed to ExportOper.Export2Excel. Text values are escaped with
 * EscapeSql, or quoted as a list, before they go inside quotes. Failures come back as a "1003"
 * statusCode with a fixed errMsg and a null result, except in the patrol-area list and the patrol
 * statistics. The methods share no state, and each export method reuses the same query or listing
 * method as its on-screen counterpart.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Robot;
// DBTool is the Lawer's (the one DBTool; Robot holds none).
using DBTool = CityServer.Lawer.DBTool;
using System.Reflection;
using CityWorkFlow.Module;
using CityServer.IntegratedServer;

namespace MapgisCity_PatrolRepair_Lordazo
{
    public partial class StatisticReportOper
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal; for example
        /// O'Neil becomes O''Neil. A null value passes through as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Turns a comma-separated list into a quoted list for an IN (...) clause. For example, "a,
        /// 'b',c," loses its trailing comma, splits into three items, has each item trimmed and 'b'
        /// unwrapped, and comes out as 'a','b','c'. Empty items in the middle survive as '', so
        /// "a,,b" gives 'a','','b'. values must not be null, because Trim is called on it directly.
        /// </summary>
        private static string QuoteSqlList(string values)
        {
            return string.Join(",", values.Trim(',').Split(',').Select(a =>
            {
                string v = a.Trim();
                // The length check stops a lone "'" from reaching Substring with a negative
                // length. Such an item is escaped and quoted instead.
                if (v.Length >= 2 && v.StartsWith("'") && v.EndsWith("'"))
                {
                    // Removes the doubling from an item that was already quoted, so EscapeSql adds
                    // it back exactly once; 'it''s' becomes it's and then returns as 'it''s'.
                    v = v.Substring(1, v.Length - 2).Replace("''", "'");
                }
                return string.Format("'{0}'", EscapeSql(v));
            }));
        }

        /// <summary>
        /// Exports the collision ledger for the '碰接执行' flow, filtered by station, operator, project
        /// text and date range. It returns whatever Export2Excel produces, or null with status 1003
        /// when the query fails.
        /// </summary>
        public string ExportBillCollisionInfo(string depart, string name, string caseInfo, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // Inside t2, ROW_NUMBER ranks each event's status rows by 结束时间 descending and keeps
            // row 1, so every event appears once with its latest status. t3 does the same per work
            // order over the history table, but it filters on the flow name only after ranking.
            // When a work order's latest history row belongs to another flow, the t3 columns are
            // null. The final 事件状态 test also drops rows that have no matching event, because the
            // comparison with NULL is not true.
            string strSql = string.Format(@"select t1.ID,t1.事件编号,t1.所属区域,t1.处理站点,t1.工程编号,t1.工程地点,工程名称,碰接等级,t3.操作人名称 碰接执行人,t3.操作时间 碰接完成时间 from (select * from (select *,ROW_NUMBER() over(partition by 事件编号 order by 结束时间 desc) row_num
                    from  工单流程状态表
                    where  流程名称='碰接执行' )t1 where t1.row_num=1 
                    ) t2 
                    left join (
                    select * from (select *,ROW_NUMBER() over(partition by 工单编号 order by 操作时间 desc) row_num
                    from  工单历史操作记录表 )x where x.row_num=1 and 流程名称='碰接执行'
                    ) t3
                    on t2.工单编号 = t3.工单编号  
                    left join dbo.碰接置换事件表 t1
                    on t2.事件编号=t1.事件编号
                     where  t1.事件状态!='无效'");
            // Filters are appended after the fixed WHERE, so each one must start with " and ".
            if (!string.IsNullOrWhiteSpace(depart))
            {
                strSql += string.Format(" and t1.处理站点 = '{0}'", EscapeSql(depart));
            }
            if (!string.IsNullOrWhiteSpace(name))
            {
                strSql += string.Format(" and t3.操作人名称 = '{0}' ", EscapeSql(name));
            }
            // The date filter applies only when both bounds are given. If TryParse fails, the
            // bound stays at DateTime.MinValue.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                // Moving the upper bound to midnight of the following day makes the whole dateTo
                // day count. For example, a dateTo of day D becomes D+1 00:00:00. Both comparisons
                // are strict.
                dtTo = dtTo.AddDays(1);
                strSql += string.Format(" and t3.操作时间 > '{0}' and t3.操作时间 < '{1}' ", dtFrom.ToString("yyyy-MM-dd HH:mm:ss"), dtTo.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            if (!string.IsNullOrWhiteSpace(caseInfo))
            {
                // Project name, place and number are matched as substrings. The area column has no
                // surrounding % and so matches only a whole value.
                strSql += string.Format(" and (t1.工程名称 like '%{0}%' or t1.工程地点 like '%{0}%' or t1.工程编号 like '%{0}%' or t1.所属区域 like '{0}') ", EscapeSql(caseInfo));
            }


            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            // Both a null table and a non-empty errMsg count as failure, and the helper's message
            // is replaced with a fixed one.
            if (dt == null || errMsg != "")
            {
                statusCode = "1003";
                errMsg = "EX1003：获取台账信息失败";
                return null;
            }
          
            // The status values are reset before the export, because Export2Excel writes its own
            // out values, and those become the final result.
            statusCode = "0000";
            errMsg = "";
            return ExportOper.Export2Excel(dt, "统计分析碰接台账表", out statusCode, out errMsg);
        }

        /// <summary>
        /// Lists the distinct, non-empty 处理站点 values of the main event table configured for a
        /// business type and event name. The first query looks up that table's name in 工单事件配置表. It
        /// needs at least one matching row, because Rows[0] throws when there is none.
        /// </summary>
        public Results<string> GetStation(string bizName, string eventName, out string statusCode, out string errMsg)
        {
            Results<string> result = new Results<string>();
            errMsg = "";
            statusCode = "";

            string sql = string.Format(@"select distinct 事件主表 from dbo.工单事件配置表 where 业务类型 = '{0}' and 事件名称 = '{1}'", EscapeSql(bizName), EscapeSql(eventName));

            string tableName = DatabaseHelper.Instance.ExecuteDataTable(sql, errMsg).Rows[0]["事件主表"].ToString();

            // The table name from configuration becomes the FROM target. The group by returns one
            // row per station.
            string strSql = string.Format(@"select 处理站点 from {0}  where 处理站点 is  not  null and 处理站点 <>'' group by 处理站点  ", tableName);

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1003";
                errMsg = "EX1003：获取站点信息失败";
                return null;
            }
            foreach (DataRow dr in dt.Rows)
            {
                string station = dr["处理站点"].ToString();
                result.getMe.Add(station);
            }
            return result;
        }

        /// <summary>
        /// Lists the operators who performed the last step of flowName on events of the configured
        /// main table, limited to users whose group has 类型 = 2. It uses the same lookup of the main
        /// table as GetStation and the same latest-status and latest-history ranking as the ledger
        /// queries. station, when given, must equal the group's 名称.
        /// </summary>
        public Results<string> GetPerformer(string station, string flowName, string bizName, string eventName, out string statusCode, out string errMsg)
        {
            Results<string> result = new Results<string>();
            errMsg = "";
            statusCode = "";

            string sql = string.Format(@"select distinct 事件主表 from dbo.工单事件配置表 where 业务类型 = '{0}' and 事件名称 = '{1}'", EscapeSql(bizName), EscapeSql(eventName));

            string tableName = DatabaseHelper.Instance.ExecuteDataTable(sql, errMsg).Rows[0]["事件主表"].ToString();

            // {0} is the configured table and {1} the escaped flow name, which is used in both
            // ranking subqueries. The users are reached through FLOW_USERS by operator name, then
            // FLOW_USER_ROLE by user ID, then FLOW_GROUPS by organisation ID.
            string strSql = string.Format(@"select distinct users.名称 as 用户名 from(
					select * from (select *,ROW_NUMBER() over(partition by 事件编号 order by 结束时间 desc) row_num
                    from  工单流程状态表
                    where  流程名称='{1}' )t1 where t1.row_num=1 
                    ) t2 
                    left join (
					select * from (select *,ROW_NUMBER() over(partition by 工单编号 order by 操作时间 desc) row_num
                    from  工单历史操作记录表 )x where x.row_num=1 and 流程名称='{1}') t3
                    on t2.工单编号 = t3.工单编号  
                    left join {0} t1
                    on t2.事件编号=t1.事件编号
                    left join [FLOW_USERS] users on t3.操作人名称=users.名称
                    left join [FLOW_USER_ROLE] role
                    on users.用户ID = role.用户ID
                    left join [FLOW_GROUPS] groups on groups.机构ID = role.机构ID
                    where  groups.类型 = 2  ", tableName, EscapeSql(flowName));
            if (!string.IsNullOrWhiteSpace(station))
            {
                strSql += string.Format(" and groups.名称 = '{0}' ", EscapeSql(station));
            }
            // The group by must be appended after the optional station filter, because the filters
            // extend the WHERE clause.
            strSql += string.Format(" group by users.名称");
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1003";
                errMsg = "EX1003：获取执行人信息失败";
                return null;
            }
            foreach (DataRow dr in dt.Rows)
            {
                string performer = dr["用户名"].ToString();
                result.getMe.Add(performer);
            }
            return result;
        }

        /// <summary>
        /// Returns one page of in-home replacement records for the '户内置换' flow, together with the
        /// total match count. It uses the same latest-status and latest-history ranking as the
        /// collision ledger, over 工商户户内置换事件表.
        /// </summary>
        public List<PermuteModel> GetPermuteInfo(int pageSize, int pageNum, string sortFields, string direction, string depart, string name, string caseInfo, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<PermuteModel> list = new List<PermuteModel>();

            string strSql = string.Format(@"select t1.ID,t1.事件编号,t1.所属区域,t1.处理站点,t1.用户名称,t1.位置,t1.置换类型,t1.用户类别,t3.操作人名称 置换人员,t3.操作时间 置换日期 from (select * from (select *,ROW_NUMBER() over(partition by 事件编号 order by 结束时间 desc) row_num
                    from  工单流程状态表
                    where  流程名称='户内置换' )t1 where t1.row_num=1 
                    ) t2 
                    left join (
                    select * from (select *,ROW_NUMBER() over(partition by 工单编号 order by 操作时间 desc) row_num
                    from  工单历史操作记录表 )x where x.row_num=1 and 流程名称='户内置换'
                    ) t3
                    on t2.工单编号 = t3.工单编号  
                    left join dbo.工商户户内置换事件表 t1
                    on t2.事件编号=t1.事件编号
                     where  t1.事件状态!='无效'");
            if (!string.IsNullOrWhiteSpace(depart))
            {
                strSql += string.Format(" and t1.处理站点 = '{0}'", EscapeSql(depart));
            }
            if (!string.IsNullOrWhiteSpace(name))
            {
                strSql += string.Format(" and t3.操作人名称 = '{0}' ", EscapeSql(name));
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                strSql += string.Format(" and t3.操作时间 > '{0}' and t3.操作时间 < '{1}' ", dtFrom.ToString("yyyy-MM-dd HH:mm:ss"), dtTo.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            if (!string.IsNullOrWhiteSpace(caseInfo))
            {
                strSql += string.Format(" and (t1.工程名称 like '%{0}%' or t1.工程地点 like '%{0}%' or t1.工程编号 like '%{0}%' or t1.所属区域 like '{0}') ", EscapeSql(caseInfo));
            }
            // The count is taken from the unpaged SQL, so totalNum covers every match and not just
            // the returned page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(strSql, ref errMsg);
            // Paging happens only when pageSize and pageNum are positive and sort fields are
            // given. Otherwise every matching row is returned.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Row bounds are computed from the page; for example, pageSize 20 and pageNum 3
                // give start 41 and end 61. The sort is descending only when direction is exactly
                // "desc".
                int start = pageSize * (pageNum - 1) + 1;
                int end = pageSize * pageNum + 1;
                strSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql, sortFields, start, end, direction == "desc");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1003";
                errMsg = "EX1003：获取置换信息失败";
                return null;
            }
            // Each row becomes a PermuteModel. The operator and time come from t3, and the rest
            // come from the event table.
            foreach (DataRow dr in dt.Rows)
            {
                PermuteModel PermuteModel = new PermuteModel();
                PermuteModel.ID = dr["ID"].ToInt();
                PermuteModel.EventCode = dr["事件编号"].ToString();
                PermuteModel.BelongStation = dr["处理站点"].ToString();
                PermuteModel.BelongArea = dr["所属区域"].ToString();
                PermuteModel.UserName = dr["用户名称"].ToString();
                PermuteModel.Positon = dr["位置"].ToString();
                PermuteModel.PermuteType = dr["置换类型"].ToString();
                PermuteModel.UserType = dr["用户类别"].ToString();
                PermuteModel.PermuteTime = dr["置换日期"].ToString();
                PermuteModel.PermuteMan = dr["置换人员"].ToString();
                list.Add(PermuteModel);
            }
            return list;
        }

        //导出置换台账
        public string ExportPermuteInfo(string depart, string name, string caseInfo, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // This is the same unpaged query and the same filters as GetPermuteInfo, so the
            // exported sheet holds every row the paged view can show.
            string strSql = string.Format(@"select t1.ID,t1.事件编号,t1.所属区域,t1.处理站点,t1.用户名称,t1.位置,t1.置换类型,t1.用户类别,t3.操作人名称 置换人员,t3.操作时间 置换日期 from (select * from (select *,ROW_NUMBER() over(partition by 事件编号 order by 结束时间 desc) row_num
                    from  工单流程状态表
                    where  流程名称='户内置换' )t1 where t1.row_num=1 
                    ) t2 
                    left join (
                    select * from (select *,ROW_NUMBER() over(partition by 工单编号 order by 操作时间 desc) row_num
                    from  工单历史操作记录表 )x where x.row_num=1 and 流程名称='户内置换'
                    ) t3
                    on t2.工单编号 = t3.工单编号  
                    left join dbo.工商户户内置换事件表 t1
                    on t2.事件编号=t1.事件编号
                     where  t1.事件状态!='无效'");
            if (!string.IsNullOrWhiteSpace(depart))
            {
                strSql += string.Format(" and t1.处理站点 = '{0}'", EscapeSql(depart));
            }
            if (!string.IsNullOrWhiteSpace(name))
            {
                strSql += string.Format(" and t3.操作人名称 = '{0}' ", EscapeSql(name));
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime dtTo = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime.TryParse(dateTo, out dtTo);
                dtTo = dtTo.AddDays(1);
                strSql += string.Format(" and t3.操作时间 > '{0}' and t3.操作时间 < '{1}' ", dtFrom.ToString("yyyy-MM-dd HH:mm:ss"), dtTo.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            if (!string.IsNullOrWhiteSpace(caseInfo))
            {
                strSql += string.Format(" and (t1.工程名称 like '%{0}%' or t1.工程地点 like '%{0}%' or t1.工程编号 like '%{0}%' or t1.所属区域 like '{0}') ", EscapeSql(caseInfo));
            }


            // The whole filtered result is exported in one sheet, with no paging or sorting.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1003";
                errMsg = "EX1003：获取台账信息失败";
                return null;
            }

            statusCode = "0000";
            errMsg = "";
            return ExportOper.Export2Excel(dt, "统计分析置换台账表", out statusCode, out errMsg);
        }

        #region 案例统计
        #region 工商户统计
        /// <summary>
        /// Builds the commercial safety-check summary per grid area. A data-dictionary value names
        /// the business, and its row in 设备养护配置表 must exist. Each child area of that business gets
        /// task, completion and hazard counts for the date window.
        /// </summary>
        public List<CommercialSecurityModel> GetCommercialSecurityInfo(string area, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            string bizType = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("工商户安检统计报表-设备养护区域表");
            string strSql = string.Empty;
            List<CommercialSecurityModel> lst = new List<CommercialSecurityModel>();
            // When the dictionary value is blank, strSql stays empty. Whatever the helper returns
            // for it then goes through the check below.
            if (!string.IsNullOrWhiteSpace(bizType))
            {
                strSql = string.Format(@"select  * from  [设备养护配置表] where 1=1  and 业务名称='{0}' ", bizType);
            }
            DataTable datatableMaintain = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            // A null table or a table with no rows ends in status 1003. This check does not look
            // at errMsg.
            if (datatableMaintain == null || datatableMaintain.Rows.Count == 0)
            {
                statusCode = "1003";
                errMsg = "EX1003：获取台账信息失败";
                return null;
            }
            //业务表
            string tableDevice = datatableMaintain.Rows[0]["设备台账表"].ToString();
            string tableTask = datatableMaintain.Rows[0]["设备任务表"].ToString();
            
            // The summary query is built only when both dates are set. Otherwise strSql still
            // holds the configuration query from above.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                if (!string.IsNullOrWhiteSpace(area))
                {
                    // t lists distinct type-1 areas (IsExist = 1) whose parent is the business's
                    // type-0 area, and the optional area list limits them through QuoteSqlList.
                    // Each COUNT subquery yields a single row joined on 1=1, so every area row
                    // carries the same totals. Tasks count when they overlap the window (start
                    // before dateTo, end after dateFrom). Hazards count as before the window
                    // (期初数), reported inside it (上报数) or set to '已处理' inside it (关闭数).
                    strSql = string.Format(@"select * from(SELECT distinct [区域名称],[站点]
                                        FROM dbo.设备养护区域表 where 上级区域ID in (select ID from  [设备养护区域表] where 业务名称='{0}'   and 区域类型=0 ) and 区域类型=1 and  IsExist = 1  and 区域名称 in ({3})) t  
                                        left join (select COUNT(*) as 计划数  from dbo.工商户安检任务表 t1 where 开始时间<'{2}' and 结束时间>'{1}') t2 on 1=1
                                        left join (select COUNT(*) as 完成数 from dbo.工商户安检任务表 t1 where 开始时间<'{2}' and 结束时间>'{1}' and 是否完成=1) t3 on 1=1
                                        left join (select COUNT(*) as 期初数 from dbo.工商户安检信息表 t5, dbo.工商户安检任务表 t1,dbo.事件隐患上报表 t6 where t1.计划ID = t5.ID and t5.GIS编号=t6.GIS编号 and t6.上报时间<'{1}' and t6.事件状态 <> '无效') t4 on 1=1
                                        left join (select COUNT(*) as 上报数 from dbo.工商户安检信息表 t5, dbo.工商户安检任务表 t1,dbo.事件隐患上报表 t6 where t1.计划ID = t5.ID and t5.GIS编号=t6.GIS编号 and t6.上报时间>'{1}' and t6.上报时间<'{2}' and t6.事件状态 <> '无效') t7 on 1=1
                                        left join (select COUNT(*) as 关闭数 from dbo.工商户安检信息表 t5, dbo.工商户安检任务表 t1,dbo.事件隐患上报表 t6 where t1.计划ID = t5.ID and t5.GIS编号=t6.GIS编号 and t6.更新时间<'{2}' and t6.更新时间>'{1}' and t6.事件状态='已处理' and t6.事件状态 <> '无效') t8 on 1=1 ", bizType, EscapeSql(dateFrom), EscapeSql(dateTo), QuoteSqlList(area));
                }
                else
                {
                    // This is the same query without the area restriction, so every child area of
                    // the business is listed.
                    strSql = string.Format(@"select * from(SELECT distinct [区域名称],[站点]
                                        FROM dbo.设备养护区域表 where 上级区域ID in (select ID from  [设备养护区域表] where 业务名称='{0}'   and 区域类型=0 ) and 区域类型=1 and  IsExist = 1 ) t  
                                        left join (select COUNT(*) as 计划数  from dbo.工商户安检任务表 t1 where  开始时间<'{2}' and 结束时间>'{1}') t2 on 1=1
                                        left join (select COUNT(*) as 完成数 from dbo.工商户安检任务表 t1 where  开始时间<'{2}' and 结束时间>'{1}' and 是否完成=1) t3 on 1=1
                                        left join (select COUNT(*) as 期初数 from dbo.工商户安检信息表 t5, dbo.工商户安检任务表 t1,dbo.事件隐患上报表 t6 where t1.计划ID = t5.ID and t5.GIS编号=t6.GIS编号 and t6.上报时间<'{1}' and t6.事件状态 <> '无效') t4 on 1=1
                                        left join (select COUNT(*) as 上报数 from dbo.工商户安检信息表 t5, dbo.工商户安检任务表 t1,dbo.事件隐患上报表 t6 where t1.计划ID = t5.ID and t5.GIS编号=t6.GIS编号 and t6.上报时间>'{1}' and t6.上报时间<'{2}' and t6.事件状态 <> '无效') t7 on 1=1
                                        left join (select COUNT(*) as 关闭数 from dbo.工商户安检信息表 t5, dbo.工商户安检任务表 t1,dbo.事件隐患上报表 t6 where t1.计划ID = t5.ID and t5.GIS编号=t6.GIS编号 and t6.更新时间<'{2}' and t6.更新时间>'{1}' and t6.事件状态='已处理' and t6.事件状态 <> '无效') t8 on 1=1 ", bizType, EscapeSql(dateFrom), EscapeSql(dateTo));
                }
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            // From here on, a failure is detected by a null table or a non-empty errMsg.
            if (dt == null || errMsg != "")
            {
                statusCode = "1003";
                errMsg = "EX1003：获取安检信息失败";
                return null;
            }
            foreach (DataRow dr in dt.Rows)
            {
                CommercialSecurityModel list = new CommercialSecurityModel();
                list.网格 = dr["区域名称"].ToString();
                list.完成数 = dr["完成数"].ToInt();
                list.计划数 = dr["计划数"].ToInt();
                list.期初数 = dr["期初数"].ToInt();
                list.关闭数 = dr["关闭数"].ToInt();
                list.上报数 = dr["上报数"].ToInt();
                // The total is the sum of the three hazard counts; for example, 期初数 5, 关闭数 2 and
                // 上报数 3 give 10.
                list.总数 = dr["期初数"].ToInt() + dr["关闭数"].ToInt() + dr["上报数"].ToInt();
                lst.Add(list);
            }
            return lst;
        }

        /// <summary>
        /// Lists the type-1 child areas of bizName's type-0 area that have IsExist = 1. This is the
        /// same area set the summary query uses, so a value picked here can be passed back as its
        /// area filter.
        /// </summary>
        public Results<string> GetCommercialSecurityStation(string bizName, out string statusCode, out string errMsg)
        {
            Results<string> result = new Results<string>();
            errMsg = "";
            statusCode = "";

            string strSql = string.Format(@"select * from  [设备养护区域表]   where 上级区域ID in (select ID from  [设备养护区域表] where 业务名称='{0}'   and 区域类型=0 ) and 区域类型=1 and  IsExist = 1 ", EscapeSql(bizName));

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1003";
                errMsg = "EX1003：获取网格信息失败";
                return null;
            }
            foreach (DataRow dr in dt.Rows)
            {
                string station = dr["区域名称"].ToString();
                result.getMe.Add(station);
            }
            return result;
        }
        #endregion
        #region 管网巡视
        //获取管网巡视巡查区域列表
        public Results<string> GetPipelinePatrolAreaList(string key,out string statusCode, out string errMsg)
        {
            // Lists the active child patrol areas of the parent area named by the data-dictionary
            // value for key. On failure it returns the result, not null, with code "1002" and the
            // helper's message stored in result.say. The statusCode out parameter stays "0000".
            Results<string> result = new Results<string>();
            errMsg = "";
            statusCode = "0000";
            string areaName = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue(key);

            // The parent is matched with "=" against a subquery, so the name has to identify a
            // single CIV_PATROL_AREA row.
            string strSql = string.Format(@"select distinct Name from CIV_PATROL_AREA where IsExist = 1 and
                                         ParentID = (select ID from CIV_PATROL_AREA where name in ('{0}'))", areaName);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                result.say.statusCode = "1002";
                result.say.errMsg = "获取区域列表失败：" + errMsg; ;
                return result;
            }
            foreach (DataRow dr in dt.Rows)
            {
                string station = DBTool.ToString(dr["Name"]);
                result.getMe.Add(station);
            }
            return result;
        }
        //获取管网巡视统计信息
        public List<PipelinePatrol> GetPipelinePatrolInfo(string area, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // Builds one row of patrol statistics per child area of the dictionary-configured
            // parent area. It runs six subqueries keyed by area name, left-joins them onto the
            // area list, and formats the joined values. Unlike the other methods, it throws when
            // the query fails.
            statusCode = "0000";
            errMsg = "";
            string parentAreaName = "";
            List<PipelinePatrol> lst = new List<PipelinePatrol>();
            // areasql is the driving set t0. Every metric is left-joined onto it, so an area with
            // no tasks or events still appears.
            string areaName = CityWorkFlow.Module.WorkFlowSupport.getDataDictValue("管网巡视统计报表-CIV_PATROL_AREA");
            string areasql = string.Format(@"select distinct Name from CIV_PATROL_AREA where IsExist = 1 and
                                         ParentID = (select ID from CIV_PATROL_AREA where name in ('{0}'))", areaName);
            if (!string.IsNullOrWhiteSpace(area))
            {
                // This list is quoted inline and not through QuoteSqlList: items are not trimmed,
                // and existing quotes are escaped, not unwrapped. For example, "A,B" gives
                // 'A','B', but "A, B" keeps the leading space. The same expression is rebuilt
                // before each subquery.
                parentAreaName = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))));
                areasql += " and Name in (" + parentAreaName + ")";
            }
            //管网覆盖里程
            string lengthSql = @"select a.Name,sum(pipeLenth) as 覆盖管线长度,sum(TotalLenth) 管线总长 from CIV_PATROL_TASK t 
                               left join CIV_PATROL_AREA a on t.AreaID = a.ID 
                               left join CIV_PATROL_PLAN p on t.PlanID = p.ID 
                               where t.IsExist = 1 ";
            if (!string.IsNullOrWhiteSpace(area))
            {
                parentAreaName = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))));
                lengthSql += " and a.Name in (" + parentAreaName + ")";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // A task counts when it overlaps the window: it starts no later than dateTo and
                // ends no earlier than dateFrom, with both bounds inclusive.
                lengthSql += string.Format(" and t.StartTime <= '{0}' and t.EndTime >= '{1}'", EscapeSql(dateTo), EscapeSql(dateFrom));
            }
            lengthSql += " group by a.Name";
            //关键点到位数
            string pointSql = @"select a.Name,sum(tp.IsArrive) as 关键点到位数 from CIV_PATROL_TASK t left join CIV_PATROL_AREA a on t.AreaID = a.ID 
                                            left join CIV_PATROL_PLAN p on t.PlanID = p.ID 
                                            left join CIV_PATROL_TASK_POINT tp on t.ID = tp.TaskID
                                            where t.IsExist = 1 and tp.LayerName = '关键点'";
            if (!string.IsNullOrWhiteSpace(area))
            {
                parentAreaName = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))));
                pointSql += " and a.Name in (" + parentAreaName + ")";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                pointSql += string.Format(" and t.StartTime <= '{0}' and t.EndTime >= '{1}'", EscapeSql(dateTo), EscapeSql(dateFrom));
            }
            pointSql += " group by a.Name";
            //第三方施工监管
            string thirdOperSql = @"select 所属区域 as Name, count(*) as 第三方施工点到位数 from 
                                        (select distinct t1.所属区域,t1.事件编号 from 第三方施工事件表 t1 join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号
                                         join 第三方施工监管表 t3 on t2.工单编号 = t3.工单编号
                                        where 事件状态 != '无效'";
            if (!string.IsNullOrWhiteSpace(area))
            {
                parentAreaName = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))));
                thirdOperSql += " and t1.所属区域 in (" + parentAreaName + ")";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                thirdOperSql += string.Format(" and t1.上报时间 >= '{0}' and t1.上报时间 <= '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }
            thirdOperSql += " )T group by 所属区域";
            //第三方施工总数
            string thirdOperTotalSql = "select 所属区域 as Name,count(*) as 第三方施工点总数 from 第三方施工事件表 where 事件状态 != '无效'";
            if (!string.IsNullOrWhiteSpace(area))
            {
                parentAreaName = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))));
                thirdOperTotalSql += " and 所属区域 in (" + parentAreaName + ")";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                thirdOperTotalSql += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }
            thirdOperTotalSql += " group by 所属区域";
            //巡查日志用户
            string statisticsUserSql = @"select distinct a.Name,u.用户ID from CIV_PATROL_TASK t left join CIV_PATROL_AREA a on t.AreaID = a.ID 
                                left join CIV_PATROL_PLAN p on t.PlanID = p.ID 
                                join FLOW_USERS u on t.userNames like '%,' + u.名称 + '%,'
                                where t.IsExist = 1 ";
            if (!string.IsNullOrWhiteSpace(area))
            {
                parentAreaName = string.Join(",", area.Trim(',').Split(',').Select(a => string.Format("'{0}'", EscapeSql(a))));
                statisticsUserSql += " and a.Name in (" + parentAreaName + ")";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                statisticsUserSql += string.Format(" and t.StartTime <= '{0}' and t.EndTime >= '{1}'", EscapeSql(dateTo), EscapeSql(dateFrom));
            }
            //在线时长
            string onlineTimeSql = string.Format(@"select 用户编号,SUM(cast(在线时长 as bigint)) as 在线时长 from PATROLSTATISTICS 
                                               where 用户编号 in ( select distinct 用户ID from ({0}) temp ) ", statisticsUserSql);
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                onlineTimeSql += string.Format(" and 在线日期 >= '{0}' and 在线日期 <= '{1}'", EscapeSql(dateFrom), EscapeSql(dateTo));
            }
            onlineTimeSql += " group by 用户编号";
            //人员-在线时长
            string nameOnlineTimeSql = string.Format(@"select Name,SUM(cast(在线时长 as bigint)) as 在线时长 from ({0}) T1 join ({1}) T2 
                                                on T1.用户ID = T2.用户编号 group by Name", statisticsUserSql, onlineTimeSql);
            // The areas come out ordered by name. Metrics missing for an area arrive as NULL from
            // the left joins.
            string strSql = string.Format(@"select t0.Name, 覆盖管线长度, 管线总长, 关键点到位数, 第三方施工点到位数, 第三方施工点总数, 在线时长 from 
                                          ({0}) t0 left join ({1}) t1 on t0.Name = t1.Name
                                          left join ({2}) t2 on t0.Name = t2.Name
                                          left join ({3}) t3 on t0.Name = t3.Name
                                          left join ({4}) t4 on t0.Name = t4.Name
                                          left join ({5}) t5 on t0.Name = t5.Name order by t0.Name", areasql, lengthSql,
                                 pointSql, thirdOperSql, thirdOperTotalSql, nameOnlineTimeSql);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                // Unlike the other methods, a failed query throws here with the helper's message.
                throw (new Exception(errMsg));
            }
            foreach (DataRow dr in dt.Rows)
            {
                PipelinePatrol list = new PipelinePatrol();
                list.网格 = DBTool.ToString(dr["Name"]);
                // The covered length is divided by 1000 and rounded to two places; for example,
                // 12345.6 becomes 12.35.
                list.管网覆盖里程 = Math.Round(dr["覆盖管线长度"].ToDouble() / 1000, 2).ToString();
                // Coverage is covered length over total length, as a percentage. For example, 4800
                // over 5000 gives "96%", and a total of 0 gives "0%" without dividing.
                list.管线覆盖率 = dr["管线总长"].ToDouble() == 0 ? "0%" : Math.Round(dr["覆盖管线长度"].ToDouble() / dr["管线总长"].ToDouble() * 100, 2).ToString() + "%";
                list.关键点到位数 = DBTool.ToString(dr["关键点到位数"]);
                // The cast to double stops integer division. For example, 3 arrivals out of 4
                // events give "75%", and 0 events give "0%".
                list.第三方施工点到位率 = dr["第三方施工点总数"].ToInt() == 0 ? "0%" : Math.Round(dr["第三方施工点到位数"].ToInt() / (double)dr["第三方施工点总数"].ToInt() * 100, 2).ToString() + "%";
                // The summed online time is divided by 3,600,000 and rounded to two places, and
                // the export puts it in the column labelled hours. For example, 5,400,000 becomes
                // 1.5.
                list.在线时长 = Math.Round(dr["在线时长"].ToDouble() / 3600000, 2).ToString();
                lst.Add(list);
            }
            return lst;
        }
        //导出管网巡视
        public string ExportPipelinePatrolInfo(string area, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            // Exports exactly the rows GetPipelinePatrolInfo returns, so the sheet matches the
            // on-screen statistics. An exception from that call propagates out of this method.
            statusCode = "0000";
            errMsg = "";
            List<PipelinePatrol> lst = GetPipelinePatrolInfo(area, dateFrom, dateTo, out statusCode, out errMsg);
            DataTable dt = new DataTable();
            // The column names become the sheet headers. Every cell holds the already formatted
            // string from the model.
            dt.Columns.Add("序号");
            dt.Columns.Add("网格");
            dt.Columns.Add("管网覆盖里程");
            dt.Columns.Add("关键点到位数");
            // The header text carries the 96% target, but no comparison against it is made here.
            dt.Columns.Add("管线覆盖率(达标>=96%)");
            dt.Columns.Add("第三方施工点到位率");
            dt.Columns.Add("在线时长(h)");
            for (int i = 0; i < lst.Count; i++)
            {
                DataRow dataRow = dt.NewRow();
                // The row number is 1-based and follows the area-name order of the query.
                dataRow["序号"] = (i + 1).ToString();
                dataRow["网格"] = lst[i].网格;
                dataRow["管网覆盖里程"] = lst[i].管网覆盖里程;
                dataRow["关键点到位数"] = lst[i].关键点到位数;
                dataRow["管线覆盖率(达标>=96%)"] = lst[i].管线覆盖率;
                dataRow["第三方施工点到位率"] = lst[i].第三方施工点到位率;
                dataRow["在线时长(h)"] = lst[i].在线时长;
                dt.Rows.Add(dataRow);
            }
            // Export2Excel sets the final statusCode and errMsg, overwriting the values left by
            // GetPipelinePatrolInfo.
            return ExportOper.Export2Excel(dt, "管网巡视", out statusCode, out errMsg);
         
        }
        #endregion
        #endregion
    }
}
