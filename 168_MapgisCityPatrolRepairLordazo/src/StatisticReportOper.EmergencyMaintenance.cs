/*
 * Builds SQL Server query text, runs it through Robot.DatabaseHelper, and turns the results into
 * lists, counts or Excel exports for the 抢修 ledger and the 物料 and 采购 consumable reports. The
 * ledger list, the ledger export and the state counts each rebuild the same optional WHERE chain
 * over dbo.事件险情上报表, so a filter change has to be made in all three. The material and manual
 * reports find each row's 处理站点 with two lookups per row: from the work order to its event, then
 * into the table named by the event's 事件主表. Every public method reports through the statusCode and
 * errMsg out parameters, where "0000" means success, and the export methods reuse the report
 * methods before handing a DataTable to Robot.ExportOper.Export2Excel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace MapgisCity_PatrolRepair_Lordazo
{
    public partial class StatisticReportOper
    {
        #region 抢修台账
        #region 台账列表
        /// <summary>
        /// Returns one page of ledger rows plus the total match count. The filters are appended as
        /// SQL text, the result is wrapped in a join to 工单事件配置表, the rows are counted, then the
        /// query is optionally paged and run, and each DataRow is mapped to an
        /// EmergencyMaintenanceEvent. On a query failure it returns null with statusCode "1004".
        /// Otherwise it returns a list, which may be empty, and statusCode "0000".
        /// </summary>
        public List<EmergencyMaintenanceEvent> GetEmergencyMaintenanceEventWithPaging(Int32 pageSize, Int32 pageNum, string sortFields, string direction, string eventState,
            string station, string level, string eventInfo, string dateFrom, string dateTo, string userID, string sysType, out Int32 totalNum, out string statusCode, out string errMsg)
        {
            // totalNum is an out parameter, so it must be assigned before any return. It stays 0
            // until the count query at the end of the filter building has run.
            totalNum = 0;
            // The "where 1=1" base lets every optional filter below be appended the same way, as "
            // and ...", whichever of them are present.
            var sql = @"select * from dbo.事件险情上报表 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 = '{0}'", EscapeSqlValue(eventState));
            }
            // An explicit station wins. With a blank station, a non-blank userID restricts the
            // rows to that user's stations. When both are blank, no station condition is added at
            // all.
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += string.Format(" and 处理站点 = '{0}'", EscapeSqlValue(station));
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(userID))
                {
                    // Stations come from FLOW_GROUPS rows joined by name to 处理站点 and then through
                    // FLOW_USER_ROLE to FLOW_USERS. Only groups with 类型 = 2 whose name begins with
                    // the literal text 站点_ qualify, because [_] makes the underscore match itself
                    // instead of acting as a LIKE wildcard.
                    var stationSql = @"select distinct 处理站点 from dbo.事件险情上报表 t join FLOW_GROUPS g on t.处理站点 = g.名称
                                join FLOW_USER_ROLE r on g.机构ID = r.机构ID
                                join FLOW_USERS u on r.用户ID = u.用户ID
                                where g.类型 = 2 and g.名称 like '站点[_]%'";
                    stationSql += " and u.用户ID = '" + EscapeSqlValue(userID) + "'";
                    if (!string.IsNullOrWhiteSpace(sysType))
                    {
                        // sysType, when given, narrows the user's groups further by their VISIBLE
                        // value.
                        stationSql += " and g.VISIBLE = '" + EscapeSqlValue(sysType) + "'";
                    }
                    // The station query is inlined as an IN subquery, so the database resolves the
                    // user's stations inside the single ledger query.
                    sql += string.Format(" and 处理站点 in ({0})", stationSql);
                }
            }
            if (!string.IsNullOrWhiteSpace(level))
            {
                sql += string.Format(" and 抢修分类确认 = '{0}'", EscapeSqlValue(level));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The same escaped text fills both placeholders, so a row matches when either 事件编号
                // or 险情地点 contains it anywhere.
                sql += string.Format(" and (事件编号 like '%{0}%' or 险情地点 like '%{0}%')", EscapeSqlValue(eventInfo));
            }
            // The date range applies only when both ends are given. A lone dateFrom or dateTo is
            // ignored, and both bounds are inclusive.
            if ((!string.IsNullOrEmpty(dateFrom)) && (!string.IsNullOrEmpty(dateTo)))
            {
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", EscapeSqlValue(dateFrom), EscapeSqlValue(dateTo));
            }

            //增加过滤条件为非删除的事件
            sql += " and (是否删除 is null or 是否删除 <> 1) ";

            // t3 holds the two extra select items. The default supplies empty-string columns under
            // the same aliases, so the reads of 关联事件 and 关联字段集 in the mapping loop work whether or
            // not the config table has them.
            var t3 = "";
            t3 = "'' as 关联事件,'' as 关联字段集"; //默认没有关联事件和关联字段集

            //先判断有没有关联事件
            bool flag = Robot.DatabaseHelper.Instance.ExistColumn("工单事件配置表", "关联事件", out errMsg);
            if (flag)//有的话，则查询
            {
                t3 = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }

            // Wraps the filtered query as derived table T and inner-joins it to 工单事件配置表 on 事件名称. A
            // ledger event with no matching config row is therefore dropped from both the count
            // and the page.
            sql = string.Format(@"select T .*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,{0} 
                from ({1}) T
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称
                where 1=1 ", t3, sql);


            // The count runs on the unpaged query, so totalNum covers every matching row, not just
            // the page being returned.
            totalNum = Robot.DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);

            // Paging is applied only when pageSize and pageNum are both positive and sortFields is
            // given; otherwise every matching row is returned. Only the exact text "desc" sorts
            // descending.
            if ((pageSize > 0) && (pageNum > 0) && (!string.IsNullOrWhiteSpace(sortFields)))
            {
                // For example, pageSize 20 and pageNum 3 give minRow 20*2+1 = 41 and maxRow 20*3+1
                // = 61, which are passed as the bounds to GetPagedQuerySql2.
                Int32 minRow = pageSize * (pageNum - 1) + 1;
                Int32 maxRow = pageSize * (pageNum) + 1;
                sql = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, minRow, maxRow, direction == "desc");
            }

            var dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Any error text, or a null table, replaces the database message with a fixed 1004
            // message and returns null instead of a list.
            if ((dt == null) || (errMsg != ""))
            {
                statusCode = "1004";
                errMsg = "EX1004:获取抢修台账列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            List<EmergencyMaintenanceEvent> res = new List<EmergencyMaintenanceEvent>();
            foreach (DataRow row in dt.Rows)
            {
                EmergencyMaintenanceEvent item = new EmergencyMaintenanceEvent();
                // The nullable ledger columns go through the DBTool converters. The config columns
                // below use DataRow ToString, which yields "" for DBNull.
                item.ID = CityServer.Lawer.DBTool.ToInt(row["ID"]);
                item.EventCode = CityServer.Lawer.DBTool.ToString(row["事件编号"]);
                item.EventName = CityServer.Lawer.DBTool.ToString(row["事件名称"]);
                item.Station = CityServer.Lawer.DBTool.ToString(row["处理站点"]);
                item.EventState = CityServer.Lawer.DBTool.ToString(row["事件状态"]);
                item.ReportTime = CityServer.Lawer.DBTool.ToDateString(row["上报时间"]);
                item.Reporter = CityServer.Lawer.DBTool.ToString(row["上报人名称"]);
                item.Level = CityServer.Lawer.DBTool.ToString(row["抢修分类确认"]);
                item.Description = CityServer.Lawer.DBTool.ToString(row["事件描述"]);
                item.Address = CityServer.Lawer.DBTool.ToString(row["事发地址"]);
                item.TimeDescription = CityServer.Lawer.DBTool.ToString(row["抢修时间描述"]);
                item.Rescuers = CityServer.Lawer.DBTool.ToString(row["抢险人员"]);
                item.UpdateTime = CityServer.Lawer.DBTool.ToDateString(row["更新时间"]);
                item.BizCode = row["业务编码"].ToString();
                item.BusinessType = row["业务类型"].ToString();
                item.EventMainTable = row["事件主表"].ToString();
                item.FieldGroup = row["字段集"].ToString();
                item.SummaryField = row["摘要字段"].ToString();
                item.IsCreate = row["是否发起"].ToString();
                item.IsReport = row["是否上报"].ToString();
                item.RelateEvents = CityServer.Lawer.DBTool.ToString(row["关联事件"]);
                item.RelateFields = CityServer.Lawer.DBTool.ToString(row["关联字段集"]);
                //增加字段坐标位置
                item.XY = row["坐标位置"].ToString().Trim(',');
                // After the trim removes leading and trailing commas, the coordinate is kept only
                // if it splits into exactly two parts. For example, ",12.5,30.1," becomes
                // "12.5,30.1" and is kept, while "12.5" or "1,2,3" become "".
                if (item.XY.Split(',').Length != 2)
                {
                    item.XY = "";
                }



                res.Add(item);
            }
            // Success is reported only after every row has been mapped.
            statusCode = "0000";
            errMsg = "";
            return res;
        }
        #endregion

        #region 台账导出
        /// <summary>
        /// Exports the filtered ledger to Excel with a 序号 column numbered in the requested sort
        /// order. Unlike the list method, direction "1" here means descending and any other value
        /// means ascending. The filter chain matches the list method, but there is no join to the
        /// config table and no paging.
        /// </summary>
        public string ExportEmergencyMaintenanceEvent(string sortFields, string direction, string eventState, string station, string level,
            string eventInfo, string dateFrom, string dateTo, string userID, string sysType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            direction = direction == "1" ? "desc" : "asc";
            // ROW_NUMBER is computed in the outer select over derived table T. The sort fields
            // must therefore name T's output columns, such as 公司名称 or 险情类型, not the source table's
            // original column names.
            var sql = @"select row_number() over (";
            sql += " order by " + QuoteSortFields(sortFields) + " " + direction;
            sql += ") as 序号,T.* from ";
            // CONVERT style 23 renders 上报时间 as yyyy-mm-dd text. The date filter below sits in this
            // inner WHERE, so it still compares the original column, not this text. 更新时间 is
            // selected only so it can be used as a sort key.
            sql += @"(select 更新时间,处理站点 as 公司名称,事件编号,CONVERT(varchar(100),上报时间,23) as 上报时间,上报人名称 as 上报人,抢修分类确认 as 险情类型,事件描述 as 险情描述,事发地址 as 险情地点,抢修时间描述,抢险人员
                        from dbo.事件险情上报表 where 1=1";
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 = '{0}'", EscapeSqlValue(eventState));
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += string.Format(" and 处理站点 = '{0}'", EscapeSqlValue(station));
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(userID))
                {
                    var stationSql = @"select distinct 处理站点 from dbo.事件险情上报表 t join FLOW_GROUPS g on t.处理站点 = g.名称
                                join FLOW_USER_ROLE r on g.机构ID = r.机构ID
                                join FLOW_USERS u on r.用户ID = u.用户ID
                                where g.类型 = 2 and g.名称 like '站点[_]%'";
                    stationSql += " and u.用户ID = '" + EscapeSqlValue(userID) + "'";
                    if (!string.IsNullOrWhiteSpace(sysType))
                    {
                        stationSql += " and g.VISIBLE = '" + EscapeSqlValue(sysType) + "'";
                    }
                    sql += string.Format(" and 处理站点 in ({0})", stationSql);
                }
            }
            if (!string.IsNullOrWhiteSpace(level))
            {
                sql += string.Format(" and 抢修分类确认 = '{0}'", EscapeSqlValue(level));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                sql += string.Format(" and (事件编号 like '%{0}%' or 险情地点 like '%{0}%')", EscapeSqlValue(eventInfo));
            }
            if ((!string.IsNullOrEmpty(dateFrom)) && (!string.IsNullOrEmpty(dateTo)))
            {
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", EscapeSqlValue(dateFrom), EscapeSqlValue(dateTo));
            }


            //增加过滤条件为非删除的事件
            sql += " and (是否删除 is null or 是否删除 <> 1) ";

            
            // Closes the derived table opened in the FROM clause; without it the statement is
            // unbalanced.
            sql += ") T";
            var result = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // 更新时间 is dropped after the query has run, so it can still drive the sort but does not
            // appear in the sheet.
            result.Columns.Remove("更新时间");
            // Export2Excel sets statusCode and errMsg itself, replacing the values from the query,
            // and its return value is passed straight back to the caller.
            return Robot.ExportOper.Export2Excel(result, "抢修台账列表", out statusCode, out errMsg);
        }
        #endregion

        #region 获取服务站点
        /// <summary>
        /// Lists the distinct station names that occur in the ledger and belong to type-2 站点_
        /// groups, ordered by the group's INDEXORDER. userID and sysType are each optional, so with
        /// neither set every such station in the ledger is returned. A query error returns null
        /// with statusCode "1004".
        /// </summary>
        public List<string> GetEmergencyMaintenanceStation(string userID, string sysType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // INDEXORDER is in the select list because SQL Server requires ORDER BY columns to be
            // selected when DISTINCT is used. Distinctness is therefore over the (处理站点,
            // INDEXORDER) pair.
            var sql = @"select distinct 处理站点,g.INDEXORDER from dbo.事件险情上报表 t join FLOW_GROUPS g on t.处理站点 = g.名称
                                join FLOW_USER_ROLE r on g.机构ID = r.机构ID
                                join FLOW_USERS u on r.用户ID = u.用户ID
                                where g.类型 = 2 and g.名称 like '站点[_]%'";
            if (!string.IsNullOrWhiteSpace(userID))
            {
                sql += " and u.用户ID = '" + EscapeSqlValue(userID) + "'";
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                sql += " and g.VISIBLE = '" + EscapeSqlValue(sysType) + "'";
            }
            sql += " order by g.INDEXORDER";
            var result = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            List<string> res = new List<string>();
            for (var i = 0; i < result.Rows.Count; i++)
            {
                var row = result.Rows[i];
                string item = "";
                // A blank station name still adds an empty string rather than being skipped, so
                // the list has one entry per result row.
                if (!string.IsNullOrWhiteSpace(row["处理站点"].ToString()))
                {
                    item = row["处理站点"].ToString();
                }
                res.Add(item);
            }
            return res;
        }
        #endregion

        #region 获取险情类型
        /// <summary>
        /// Lists each distinct non-null 抢修分类确认 value found in the ledger, using GROUP BY to
        /// collapse duplicates. A value that is blank but not null becomes an "" entry.
        /// </summary>
        public List<string> GetEmergencyMaintenanceLevel(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            var sql = @"select 抢修分类确认 from dbo.事件险情上报表 where 抢修分类确认 is not null group by 抢修分类确认";
            var result = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            List<string> res = new List<string>();
            for (var i = 0; i < result.Rows.Count; i++)
            {
                var row = result.Rows[i];
                string item = "";
                if (!string.IsNullOrWhiteSpace(row["抢修分类确认"].ToString()))
                {
                    item = row["抢修分类确认"].ToString();
                }
                res.Add(item);
            }
            return res;
        }
        #endregion

        #region 各种状态下事情数量
        /// <summary>
        /// Counts ledger events per 事件状态 under the same filters as the list and export. It builds
        /// the filtered query text and hands it, along with eventState, to GetStateNumBySql, which
        /// does the grouping and totalling.
        /// </summary>
        public List<EventItemState> GetEmergencyMaintenanceEventStateNum(string eventState, string station, string level,
            string eventInfo, string dateFrom, string dateTo, string userID, string sysType, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<EventItemState> res = new List<EventItemState>();
            var sql = @"select * from dbo.事件险情上报表 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 = '{0}'", EscapeSqlValue(eventState));
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                sql += string.Format(" and 处理站点 = '{0}'", EscapeSqlValue(station));
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(userID))
                {
                    var stationSql = @"select distinct 处理站点 from dbo.事件险情上报表 t join FLOW_GROUPS g on t.处理站点 = g.名称
                                join FLOW_USER_ROLE r on g.机构ID = r.机构ID
                                join FLOW_USERS u on r.用户ID = u.用户ID
                                where g.类型 = 2 and g.名称 like '站点[_]%'";
                    stationSql += " and u.用户ID = '" + EscapeSqlValue(userID) + "'";
                    if (!string.IsNullOrWhiteSpace(sysType))
                    {
                        stationSql += " and g.VISIBLE = '" + EscapeSqlValue(sysType) + "'";
                    }
                    sql += string.Format(" and 处理站点 in ({0})", stationSql);
                }
            }
            if (!string.IsNullOrWhiteSpace(level))
            {
                sql += string.Format(" and 抢修分类确认 = '{0}'", EscapeSqlValue(level));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                sql += string.Format(" and (事件编号 like '%{0}%' or 险情地点 like '%{0}%')", EscapeSqlValue(eventInfo));
            }
            if ((!string.IsNullOrEmpty(dateFrom)) && (!string.IsNullOrEmpty(dateTo)))
            {
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", EscapeSqlValue(dateFrom), EscapeSqlValue(dateTo));
            }

            //增加过滤条件为非删除的事件
            sql += " and (是否删除 is null or 是否删除 <> 1) ";

            // eventState goes to GetStateNumBySql a second time there to decide which states are
            // added into the 全部 total.
            res = GetStateNumBySql(sql, eventState);
            // A null or empty result is reported as 1004 and returned as null.
            if (res == null || res.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查到各种状态下事件的数量...";
                return null;
            }
            return res;
        }

        #region 按条件sql统计各状态工单数量公共方法
        /// <summary>
        /// Wraps any row query as baseTable, groups it by 事件状态, and returns one entry per state.
        /// The six seeded keys appear even when their count is 0, and states outside that set are
        /// added as they are found. 全部 receives the sum of the counts for the states in the
        /// comma-separated eventState, or the sum of all states when eventState is empty.
        /// </summary>
        public List<EventItemState> GetStateNumBySql(string sql, string eventState = "")
        {
            List<EventItemState> resultList = new List<EventItemState>();
            string sqlCondition = string.Format(@"select 事件状态, COUNT(*) as NUM from ({0}) baseTable", sql);
            sqlCondition += " group by 事件状态";
            int sumNum = 0;
            Dictionary<string, int> resultDictionary = new Dictionary<string, int>()
            {
                { "全部", 0 },
                { "待处理", 0 },
                { "待审核", 0 },
                { "处理中", 0 },
                { "已处理", 0 },
                { "无效", 0 },
            };
            // With an empty sql, no query runs and the six seeded keys are returned, all with 0.
            if (!string.IsNullOrEmpty(sql))
            {
                // This overload returns no error text, so a failed query is not reported here.
                var dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlCondition);
                for (var i = 0; i < dt.Rows.Count; i++)
                {
                    EventItemState item = new EventItemState();
                    item.Status = dt.Rows[i]["事件状态"].ToString();
                    // Rows with a blank or null state are neither listed nor added into 全部.
                    if (!string.IsNullOrWhiteSpace(item.Status))
                    {
                        item.Num = Convert.ToInt32(dt.Rows[i]["NUM"]);
                        // 界面选择了某个状态，就统计这些状态的和
                        if (string.IsNullOrEmpty(eventState) || eventState.Split(',').Contains(item.Status))
                        {
                            // For example, with 待处理 3, 处理中 2 and 已处理 5: eventState "待处理,处理中" gives
                            // a 全部 of 5, and an empty eventState gives 10.
                            sumNum += item.Num;
                        }
                        if (resultDictionary.ContainsKey(item.Status))
                        {
                            resultDictionary[item.Status] = item.Num;
                        }
                        else
                        {
                            resultDictionary.Add(item.Status, item.Num);
                        }
                    }
                }
                // 全部 is written after the loop, so it replaces any group that the query itself
                // returned under the name 全部.
                resultDictionary["全部"] = sumNum;
            }
            foreach (var element in resultDictionary)
            {
                EventItemState item = new EventItemState();
                item.Status = element.Key;
                item.Num = element.Value;
                resultList.Add(item);
            }
            return resultList;
        }
        #endregion
        #endregion
        #endregion

        #region 材料报表
        #region 获取处理站点
        /// <summary>
        /// Collects the distinct 处理站点 values behind work orders with 物料 consumables whose quantity
        /// is above 0 and which are not marked deleted. An empty first query returns null with
        /// statusCode "1004". After that, each row makes its own lookup into the event table named
        /// by 事件主表. Lookups that fail are skipped but leave statusCode at "1004", while the
        /// stations found are still returned.
        /// </summary>
        public List<string> GetMaterialStation(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            var sql = @" SELECT H.工单编号,H.操作人,H.操作时间,E.工厂代码,E.成本中心代码,E.物料库代码,E.物料组名称,E.物料名称,E.物料代码,R.物料数量,H.操作类型
                              ,B.事件编号,B.事件名称,B.流程名称,C.事件主表 FROM
                               CIV_SAP_工单耗材结果表 R,CIV_SAP_耗材实体表 E,CIV_SAP_耗材记录表 H,工单流程状态表 B,工单事件配置表 C 
                              WHERE R.耗材ID=E.ID AND R.耗材类型='物料' AND 物料数量>0 
                              AND R.工单编号 = H.工单编号 AND R.工单编号 = B.工单编号 AND B.事件名称 = C.事件名称
                              AND (R.是否已删除 is null or R.是否已删除 !=1)";
            var dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Zero rows count as a failure here, the same as a query error.
            if (null == dt || 0 >= dt.Rows.Count || !string.IsNullOrEmpty(errMsg)) 
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            List<string> stationList = new List<string>();
            DataTable matDt = new DataTable();
            foreach (var row in dt.Rows)
            {
                // The table name comes from the 事件主表 value in the configuration. One query runs
                // per base row, so a work order with several material rows is looked up several
                // times.
                sql = string.Format(@"select 处理站点 from {0} where 事件编号='{1}'
                          and (是否删除 is null or 是否删除 != 1)", ((System.Data.DataRow)row)["事件主表"].ToString(), ((System.Data.DataRow)row)["事件编号"].ToString());
                matDt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (null == matDt || 0 >= matDt.Rows.Count || errMsg != "") 
                {
                    statusCode = "1004";
                    errMsg = "EX" + statusCode + "：" + errMsg;
                    // continue keeps the remaining rows going. statusCode stays "1004" even if
                    // every later lookup succeeds.
                    continue;
                }
                else
                {
                    // Only the first matching event row supplies the station.
                    stationList.Add(matDt.Rows[0]["处理站点"].ToString());
                }
            }
            // Repeated stations from several work orders collapse to one entry each.
            stationList = stationList.Distinct().ToList();
            return stationList;
        }
        #endregion

        #region 材料报表数据
        /// <summary>
        /// Returns 物料 consumption rows, optionally limited to an operation-time range, and then
        /// filtered by station in memory. The station is not in the base query, so a 处理站点 column is
        /// added and filled by two lookups per row before the filter pass. If the base query fails,
        /// the method returns an empty list with statusCode "1003" rather than null.
        /// </summary>
        public List<MaterialModel> GetMaterialReportInfo(string station, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<MaterialModel> res = new List<MaterialModel>();
            //查询材料基础数据
            var sql = @"SELECT H.工单编号,H.操作人,H.操作时间,E.工厂代码,E.成本中心代码,E.物料库代码,E.物料组名称,E.物料名称,E.物料代码,R.物料数量,H.操作类型 FROM CIV_SAP_工单耗材结果表 R,CIV_SAP_耗材实体表 E,CIV_SAP_耗材记录表 H
                           WHERE R.耗材ID=E.ID AND R.耗材类型='物料' AND 物料数量>0 AND R.工单编号 = H.工单编号";
            // Both dates are required for the range to apply; otherwise all dates are included.
            if ((!string.IsNullOrWhiteSpace(dateFrom)) && (!string.IsNullOrWhiteSpace(dateTo)))
            {
                sql += string.Format(" and H.操作时间 >= '{0}' and H.操作时间 <= '{1}'", EscapeSqlValue(dateFrom), EscapeSqlValue(dateTo));
            }
           
            var baseTable = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (null == baseTable || errMsg != "") 
            {
                statusCode = "1003";
                return res;
            }
            // The added column starts as DBNull for every row, and ToString on DBNull gives "".
            // Rows whose lookups fail therefore compare as "".
            baseTable.Columns.Add("处理站点");
            DataTable getTb = new DataTable();
            string sqlTmp = "";
            foreach (var row in baseTable.Rows)
            {
                // The first lookup maps the row's 工单编号 to its 事件编号 and to the 事件主表 named in
                // 工单事件配置表. Only the first result row is used.
                sql = string.Format(@"select distinct A.工单编号,B.事件编号,C.事件主表 from CIV_SAP_耗材记录表 A join 工单流程状态表 B on A.工单编号 = B.工单编号
                                      join 工单事件配置表 C on B.事件名称 = C.事件名称 where A.工单编号 = '{0}'", ((System.Data.DataRow)row)["工单编号"].ToString());
                getTb = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (null == getTb || 0>= getTb.Rows.Count || errMsg != "")
                {
                    statusCode = "1003";
                    continue;
                }
                // The second lookup reads 处理站点 from that event table, skipping rows marked
                // deleted.
                sqlTmp = string.Format(@"select 处理站点 from {0} where 事件编号='{1}' and (是否删除 is null or 是否删除 != 1)", getTb.Rows[0]["事件主表"].ToString(), getTb.Rows[0]["事件编号"].ToString());
                    
                getTb = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlTmp, out errMsg);
                if (null == getTb || 0>= getTb.Rows.Count || errMsg != "")
                {
                    statusCode = "1003";
                    continue;
                }
                ((System.Data.DataRow)row)["处理站点"] = getTb.Rows[0]["处理站点"].ToString();
            }
            // This second pass builds the models. A non-blank station keeps only rows whose
            // looked-up station equals it exactly, so rows with a failed lookup are dropped then.
            foreach (var row in baseTable.Rows)
            {
                if (!string.IsNullOrWhiteSpace(station))
                {
                    if (((System.Data.DataRow)row)["处理站点"].ToString() == station)
                    {
                        MaterialModel item = new MaterialModel();
                        item.操作人员 = ((System.Data.DataRow)row)["操作人"].ToString();
                        item.操作时间 = CityServer.Lawer.DBTool.ToDateString(((System.Data.DataRow)row)["操作时间"]);
                        item.工厂 = ((System.Data.DataRow)row)["工厂代码"].ToString();
                        item.成本中心 = ((System.Data.DataRow)row)["成本中心代码"].ToString();
                        item.物料库 = ((System.Data.DataRow)row)["物料库代码"].ToString();
                        item.物料组 = ((System.Data.DataRow)row)["物料组名称"].ToString();
                        item.物料 = ((System.Data.DataRow)row)["物料名称"].ToString();
                        item.物料编码 = ((System.Data.DataRow)row)["物料代码"].ToString();
                        item.数量 = ((System.Data.DataRow)row)["物料数量"].ToString();
                        item.操作类型 = ((System.Data.DataRow)row)["操作类型"].ToString();
                        res.Add(item);
                    }
                }
                else
                {
                    // With no station requested, every base row is included, including those whose
                    // station lookup failed.
                    MaterialModel item = new MaterialModel();
                        item.操作人员 = ((System.Data.DataRow)row)["操作人"].ToString();
                        item.操作时间 = CityServer.Lawer.DBTool.ToDateString(((System.Data.DataRow)row)["操作时间"]);
                        item.工厂 = ((System.Data.DataRow)row)["工厂代码"].ToString();
                        item.成本中心 = ((System.Data.DataRow)row)["成本中心代码"].ToString();
                        item.物料库 = ((System.Data.DataRow)row)["物料库代码"].ToString();
                        item.物料组 = ((System.Data.DataRow)row)["物料组名称"].ToString();
                        item.物料 = ((System.Data.DataRow)row)["物料名称"].ToString();
                        item.物料编码 = ((System.Data.DataRow)row)["物料代码"].ToString();
                        item.数量 = ((System.Data.DataRow)row)["物料数量"].ToString();
                        item.操作类型 = ((System.Data.DataRow)row)["操作类型"].ToString();
                    res.Add(item);
                }
            }
            return res;
        }
        #endregion
        #region 材料表格导出
        /// <summary>
        /// Runs GetMaterialReportInfo with the same arguments and copies its rows into a string
        /// DataTable for Excel. 序号 is 1-based, so i = 0 is written as "1".
        /// </summary>
        public string ExportMaterialReportInfo(string station, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            // The statusCode and errMsg from the report call are overwritten by Export2Excel
            // afterwards.
            List<MaterialModel> oper = GetMaterialReportInfo(station, dateFrom, dateTo, out statusCode, out errMsg);
            DataTable result = new DataTable();
            result.Columns.Add("序号");
            result.Columns.Add("操作人员");
            result.Columns.Add("操作时间");
            result.Columns.Add("工厂");
            result.Columns.Add("成本中心");
            result.Columns.Add("物料库");
            result.Columns.Add("物料组");
            result.Columns.Add("物料");
            result.Columns.Add("物料编码");
            result.Columns.Add("数量");
            result.Columns.Add("操作类型");
            // GetMaterialReportInfo returns a list on every path, so oper.Count can be read
            // without a null check.
            for(int i = 0; i < oper.Count; i++)
            {
                DataRow dr = result.NewRow();
                dr["序号"] = (i+1).ToString();
                dr["操作人员"] = oper[i].操作人员;
                dr["操作时间"] = oper[i].操作时间;
                dr["工厂"] = oper[i].工厂;
                dr["成本中心"] = oper[i].成本中心;
                dr["物料库"] = oper[i].物料库;
                dr["物料组"] = oper[i].物料组;
                dr["物料"] = oper[i].物料;
                dr["物料编码"] = oper[i].物料编码;
                dr["数量"] = oper[i].数量;
                dr["操作类型"] = oper[i].操作类型;
                result.Rows.Add(dr);
            }
            return Robot.ExportOper.Export2Excel(result, "材料报表", out statusCode, out errMsg);
        }
        #endregion
        #endregion

        #region 人工报表
        #region 获取人工报表处理站点
        /// <summary>
        /// Collects the distinct 处理站点 values behind 采购 consumables whose operation is 生成采购订单 or
        /// 删除采购订单, using the same per-row event-table lookup as the material station list. It has
        /// the same error behaviour: null when the first query is empty, and "1004" left set when a
        /// lookup fails.
        /// </summary>
        public List<string> GetManualStation(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            var sql = @" SELECT  H.操作人,H.操作时间,H.操作类型,R.税码,R.金额,E.成本中心代码,E.供应商名称,B.事件编号,B.事件名称,B.流程名称,C.事件主表 FROM 
                                CIV_SAP_工单耗材结果表 R,CIV_SAP_耗材实体表 E,CIV_SAP_耗材记录表 H,工单流程状态表 B,工单事件配置表 C  
                                WHERE R.耗材ID=E.ID AND R.耗材类型='采购' AND R.工单编号 = H.工单编号 AND R.工单编号 = B.工单编号 AND B.事件名称 = C.事件名称
                                AND H.操作类型 in ('生成采购订单','删除采购订单')";
            var dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (null == dt || 0 >= dt.Rows.Count || !string.IsNullOrEmpty(errMsg)) 
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：" + errMsg;
                return null;
            }
            List<string> stationList = new List<string>();
            DataTable matDt = new DataTable();
            foreach (var row in dt.Rows)
            {
                // One query runs per base row, against the table named by that row's 事件主表.
                sql = string.Format(@"select 处理站点 from {0} where 事件编号='{1}'
                          and (是否删除 is null or 是否删除 != 1)", ((System.Data.DataRow)row)["事件主表"].ToString(), ((System.Data.DataRow)row)["事件编号"].ToString());
                matDt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (null == matDt || 0 >= matDt.Rows.Count || errMsg != "") 
                {
                    statusCode = "1004";
                    errMsg = "EX" + statusCode + "：" + errMsg;
                    continue;
                }
                else
                {
                    // Only the first matching event row supplies the station.
                    stationList.Add(matDt.Rows[0]["处理站点"].ToString());
                }
            }
            stationList = stationList.Distinct().ToList();
            return stationList;
        }
        #endregion
        #region 获取人工报表信息
        /// <summary>
        /// Returns 采购 consumable rows for the two purchase-order operations, optionally limited by
        /// operation time, with the station filter applied in memory after a two-step lookup per
        /// row. It uses the same pattern as the material report: an empty list with statusCode
        /// "1003" on a failed base query, and "1003" left set when a lookup fails.
        /// </summary>
        public List<ManualModel> GetManualReportInfo(string station, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<ManualModel> res = new List<ManualModel>();
            var sql = @"SELECT H.工单编号,H.操作人,H.操作时间,H.操作类型,R.税码,R.金额,E.成本中心代码,E.供应商名称 FROM 
                            CIV_SAP_工单耗材结果表 R,CIV_SAP_耗材实体表 E,CIV_SAP_耗材记录表 H
                            WHERE R.耗材ID=E.ID AND R.耗材类型='采购' AND R.工单编号 = H.工单编号 and H.操作类型 in ('生成采购订单','删除采购订单')
                           ";
            if ((!string.IsNullOrWhiteSpace(dateFrom)) && (!string.IsNullOrWhiteSpace(dateTo)))
            {
                sql += string.Format(" and H.操作时间 >= '{0}' and H.操作时间 <= '{1}'", EscapeSqlValue(dateFrom), EscapeSqlValue(dateTo));
            }

            var baseTable = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (null == baseTable || errMsg != "") 
            {
                statusCode = "1003";
                return res;
            }
            // The added column starts as DBNull for every row, so rows with a failed lookup read
            // as "" in the filter pass.
            baseTable.Columns.Add("处理站点");
            DataTable getTb = new DataTable();
            string sqlTmp = "";
            foreach (var row in baseTable.Rows)
            {
                // The first lookup resolves 工单编号 to 事件编号 and 事件主表; only the first row is used.
                sql = string.Format(@"select distinct A.工单编号,B.事件编号,C.事件主表 from CIV_SAP_耗材记录表 A join 工单流程状态表 B on A.工单编号 = B.工单编号
                                      join 工单事件配置表 C on B.事件名称 = C.事件名称 where A.工单编号 = '{0}'", ((System.Data.DataRow)row)["工单编号"].ToString());
                getTb = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
                if (null == getTb || 0>= getTb.Rows.Count || errMsg != "")
                {
                    statusCode = "1003";
                    continue;
                }
                // The second lookup reads 处理站点 from that event table, skipping rows marked
                // deleted.
                sqlTmp = string.Format(@"select 处理站点 from {0} where 事件编号='{1}' and (是否删除 is null or 是否删除 != 1)", getTb.Rows[0]["事件主表"].ToString(), getTb.Rows[0]["事件编号"].ToString());
                    
                getTb = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlTmp, out errMsg);
                if (null == getTb || 0>= getTb.Rows.Count || errMsg != "")
                {
                    statusCode = "1003";
                    continue;
                }
                ((System.Data.DataRow)row)["处理站点"] = getTb.Rows[0]["处理站点"].ToString();
            }
            // A non-blank station keeps only rows whose looked-up station equals it exactly. A
            // blank station keeps every row.
            foreach (var row in baseTable.Rows)
            {
                if (!string.IsNullOrWhiteSpace(station))
                {
                    if (((System.Data.DataRow)row)["处理站点"].ToString() == station)
                    {
                        ManualModel item = new ManualModel();
                        item.操作人员 = ((System.Data.DataRow)row)["操作人"].ToString();
                        item.操作时间 = CityServer.Lawer.DBTool.ToDateString(((System.Data.DataRow)row)["操作时间"]);
                        item.成本中心 = ((System.Data.DataRow)row)["成本中心代码"].ToString();
                        item.供应商 = ((System.Data.DataRow)row)["供应商名称"].ToString();
                        item.税码 = ((System.Data.DataRow)row)["税码"].ToString();
                        item.金额 = ((System.Data.DataRow)row)["金额"].ToString();
                        item.操作类型 = ((System.Data.DataRow)row)["操作类型"].ToString();
                        res.Add(item);
                    }
                }
                else
                {
                    ManualModel item = new ManualModel();
                        item.操作人员 = ((System.Data.DataRow)row)["操作人"].ToString();
                        item.操作时间 = CityServer.Lawer.DBTool.ToDateString(((System.Data.DataRow)row)["操作时间"]);
                        item.成本中心 = ((System.Data.DataRow)row)["成本中心代码"].ToString();
                        item.供应商 = ((System.Data.DataRow)row)["供应商名称"].ToString();
                        item.税码 = ((System.Data.DataRow)row)["税码"].ToString();
                        item.金额 = ((System.Data.DataRow)row)["金额"].ToString();
                        item.操作类型 = ((System.Data.DataRow)row)["操作类型"].ToString();
                    res.Add(item);
                }
            }
            return res;
        }
        #endregion
        #region 人工材料表格导出
        /// <summary>
        /// Runs GetManualReportInfo and copies its rows into a string DataTable with a 1-based 序号
        /// column before exporting. The report call's status is overwritten by Export2Excel.
        /// </summary>
        public string ExportManualReportInfo(string station, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<ManualModel> oper = GetManualReportInfo(station, dateFrom, dateTo, out statusCode, out errMsg);
            DataTable result = new DataTable();
            result.Columns.Add("序号");
            result.Columns.Add("操作人员");
            result.Columns.Add("操作时间");
            result.Columns.Add("成本中心");
            result.Columns.Add("供应商");
            result.Columns.Add("税码");
            result.Columns.Add("金额");
            result.Columns.Add("操作类型");
            // GetManualReportInfo returns a list on every path, so oper is never null here.
            for(int i = 0; i < oper.Count; i++)
            {
                DataRow dr = result.NewRow();
                dr["序号"] = (i+1).ToString();
                dr["操作人员"] = oper[i].操作人员;
                dr["操作时间"] = oper[i].操作时间;
                dr["成本中心"] = oper[i].成本中心;
                dr["供应商"] = oper[i].供应商;
                dr["税码"] = oper[i].税码;
                dr["金额"] = oper[i].金额;
                dr["操作类型"] = oper[i].操作类型;
                result.Rows.Add(dr);
            }
            return Robot.ExportOper.Export2Excel(result, "人工报表", out statusCode, out errMsg);
        }
        #endregion
        #endregion
        #region 获取工号
        /// <summary>
        /// Looks up 工号 in FLOW_USERS for one 用户ID. A blank userID returns "" with statusCode
        /// "1001". A user with no row makes Rows[0] throw, and the catch turns that into statusCode
        /// "1004" with the exception's message and a return of "".
        /// </summary>
        public string getUserCode(string userID, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            if (string.IsNullOrWhiteSpace(userID)) 
            {
                statusCode = "1001";
                errMsg = "请正确传入用户ID";
                return "";
            }
            try
            {
                var sql = string.Format(@"select 工号 from FLOW_USERS where 用户ID='{0}'", EscapeSqlValue(userID));
                var dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
                // A null table is reported as "1003", and the method returns null on this path
                // rather than "".
                if (null == dt || errMsg != "")
                {
                    statusCode = "1003";
                    errMsg = "EX1003：获取用户工号失败";
                    return null;
                }
                // Only the first matching row's 工号 is returned.
                return dt.Rows[0]["工号"].ToString();
            }
            catch (Exception ex)
            {
                statusCode = "1004";
                errMsg = ex.Message;
                return "";
            }

        }
        #endregion

        // Defined once for the partial class: StatisticReportOper.RepairRemoveChange.cs holds it.
        // private static string EscapeSqlValue(string value)
        // {
        // return value == null ? null : value.Replace("'", "''");
        // }

        // Defined once for the partial class: StatisticReportOper.RepairRemoveChange.cs holds its fuller form (dotted names too).
        // private static string QuoteSortFields(string sortFields)
        // {
        // if (string.IsNullOrWhiteSpace(sortFields))
        // {
        // return sortFields;
        // }
        // return string.Join(",", sortFields.Split(',').Select(f =>
        // {
        // var name = f.Trim();
        // if (name.Length > 1 && name.StartsWith("[") && name.EndsWith("]"))
        // {
        // name = name.Substring(1, name.Length - 2).Replace("]]", "]");
        // }
        // return "[" + name.Replace("]", "]]") + "]";
        // }).ToArray());
        // }
    }

}
