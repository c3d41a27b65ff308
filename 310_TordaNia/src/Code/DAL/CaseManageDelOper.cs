/*
 * Builds and runs the paged case overview query for work orders. GetCaseOverviewBoxWithPaging asks
 * GetCaseOverviewBoxSqlV3 for the row query and GetCaseOverviewBoxSqlV3ForNum for the count query.
 * It pages the row query, runs both on two threads, then turns each row into a CaseItem with
 * overtime and delay data. Both SQL builders first read the event configuration to find which main
 * tables hold events, add the 是否删除 column to any table that lacks it, union those tables, join
 * them to the flow state tables and append filters from the comma-separated arguments. An empty
 * string from the builders means no configuration matched and ends the query early.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Robot;
using TelnoDex;
using CityServer.Lawer;

namespace TordaNia.Code.DAL
{
    /// <summary>
    /// 定制部分：自定义查询类
    /// </summary>
    public class CaseManageDelOper
    {
        #region 5.1 案件总览
        /// <summary>
        /// 案件总览
        /// </summary>
        public List<CaseItem> GetCaseOverviewBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction,
                                                           string sysType,
                                                           string eventType,
                                                           string businessType,
                                                           string operType,
                                                           string station,
                                                           string eventState,
                                                           string eventInfo,
                                                           string dateFrom,
                                                           string dateTo,
                                                           string flowName,
                                                           string flowNodeName,
                                                           string caseState,
                                                           string userId,
                                                           string reporDateFrom,
                                                           string reporDateTo,
                                                           out int totalNum, out string statusCode, out string errMsg)
        {
            // These defaults report success with no rows and stand unless the data query comes
            // back empty-handed.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<CaseItem> CaseItems = new List<CaseItem>();

            //业务逻辑代码
            string sql = GetCaseOverviewBoxSqlV3(sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, true);
            // Each builder runs its own configuration lookup and column check, so both happen
            // twice per call. The count query uses the same filters but is never paged.
            string sqlCount = GetCaseOverviewBoxSqlV3ForNum(sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, true);
            // Only the row query is tested: when no event configuration matches, an empty list is
            // returned with totalNum 0 and status 0000, not null.
            if (string.IsNullOrEmpty(sql))
            {
                return CaseItems;
            }

            // The two SQL strings go to the threads through fields of this one object, and both
            // threads read and write the same instance.
            CaseThreadMethod thrMed = new CaseThreadMethod();
            thrMed.sqlCount = sqlCount;

            // Paging applies only when size, index and sort fields are all given; otherwise the
            // whole unpaged result is read.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                //多线程处理总数和结果集
                int start = pageSize * (pageIndex - 1) + 1;
                // For pageSize 20 and pageIndex 3, start is 41 and end is 61. These bounds go to
                // GetPagedQuerySql2 with a descending flag that is true only for the exact
                // lowercase value desc.
                int end = pageSize * pageIndex + 1;

                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, start, end, direction == "desc");
            }
            thrMed.sqlDt = sql;

            // The count and the row query run at the same time on separate threads. Both are
            // joined before count or dt is read, so the results are complete by then.
            System.Threading.Thread threadRc = new System.Threading.Thread(thrMed.GetRecordCount);
            threadRc.Start(thrMed);

            System.Threading.Thread threadQr = new System.Threading.Thread(thrMed.GetDataTable);
            threadQr.Start(thrMed);

            threadRc.Join();
            threadQr.Join();

            totalNum = thrMed.count;
            var dt = thrMed.dt;

            // A null table is treated as a database failure: status 1004 is set and null, not an
            // empty list, is returned, so callers must check for null.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            //批量查延期信息
            List<DelayInfo> dinfos = EventMethod.ApplyDelayQuery(dt.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList());
            // Delays for the whole page are fetched in the single call above from every 工单编号, and
            // each row then filters that list by its own case number.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                CaseItem item = new CaseItem();

                item.CaseNo = DBTool.ToString(row["工单编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                item.IsOver = DBTool.ToString(row["是否结束"]);
                item.EventState = DBTool.ToString(row["事件状态"]);

                item.Station = DBTool.ToString(row["处理站点"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                // StepID comes from the ID0 column of the current flow record; NextNodeID is
                // always 0 here.
                item.StepID = DBTool.ToString(row["ID0"]);
                item.FlowName = DBTool.ToString(row["流程名称"]);
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(row["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(row["承办人"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);
                // Cuts a trailing tag that starts at the last ampersand and is exactly six
                // characters long including it: abc&12345 becomes abc, while abc&1234 is left as
                // it is.
                int index = item.SummaryDetail.Trim().LastIndexOf('&');
                if (index >= 0 && item.SummaryDetail.Trim().Substring(index).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(index).Trim();
                }

                // Drops the dash only when it is the very last character: Title — becomes Title
                // after the trim, while a dash followed by more text stays.
                index = item.Summary.Trim().LastIndexOf('—');
                if (index >= 0 && item.Summary.Trim().Substring(index).Length == 1)
                {
                    item.Summary = item.Summary.Remove(index).Trim();
                }
                item.DoingPage = DBTool.ToString(row["办理页面"]);
                // Unlike the delay data, overtime is looked up once per row, so each page costs
                // one extra query per case. The first element is the flag and the second the
                // message.
                List<string> lStr = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);//若有多个办理超时节点，提示最近
                item.IsOverTime = lStr[0];//"办理超时标记"
                item.OverTimeInfo = lStr[1];//"办理超时信息"
                //延期标记
                item.delayInfo = dinfos.Where(d => d.caseNo == item.CaseNo).ToList();
                // 1 when at least one delay record matches this case, else 0.
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";

                CaseItems.Add(item);
            }
            return CaseItems;
        }

        /// <summary>
        /// Turns a comma-separated list into SQL string literals. Each item is trimmed of spaces
        /// and outer single quotes, inner quotes are doubled, and the items are rejoined; for 1,
        /// '0' the result is '1','0'.
        /// </summary>
        private static string ToQuotedValueList(string values)
        {
            return string.Join(",", values.Split(',')
                .Select(a => string.Format("'{0}'", a.Trim().Trim('\'').Replace("'", "''"))));
        }

        /// <summary>
        /// Builds the overview row query. Before it returns, it queries the database for the
        /// matching event configuration and may add a column to main tables, so it is not a pure
        /// string builder. It returns an empty string when no configuration row matches.
        /// </summary>
        public static string GetCaseOverviewBoxSqlV3(string sysType = "业务系统",
                                                     string eventType = "",
                                                     string businessType = "",
                                                     string operType = "",
                                                     string station = "",
                                                     string eventState = "",
                                                     string eventInfo = "",
                                                     string dateFrom = "",
                                                     string dateTo = "",
                                                     string flowName = "",
                                                     string flowNodeName = "",
                                                     string caseState = "",
                                                     string userId = "",
                                                     string reporDateFrom = "",
                                                     string reporDateTo = "", bool hashQuery = true)
        {
            string msg = "";

            // The first query picks event configurations joined with their flow configurations;
            // distinct removes the duplicate rows an event with several flows would produce.
            string sql = @"select distinct 工单事件配置表.* from 工单事件配置表 
                             join [工单事件流程配置表] on 工单事件配置表.[事件名称]=工单事件流程配置表.事件名称
                             where 1=1";
            // Items are split on commas and quoted with inner quotes doubled but not trimmed: a,b
            // gives 'a','b', while a, b keeps the space in ' b'.
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and 工单事件配置表.业务类型 in ({0}) ",
                    string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(" and 工单事件配置表.事件名称 in ({0}) ",
                    string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and 工单事件流程配置表.[流程名称] in ({0}) ",
                    string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            // 业务系统 keeps events whose 事件权限 does not contain ,工程管理, and 工程管理 requires it. Any other
            // value requires ,value somewhere in 事件权限. A blank sysType adds no permission filter.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and 工单事件配置表.事件权限 not like '%,工程管理%'"; break;

                    case "工程管理":
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType); break;

                    default:
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType.Replace("'", "''")); break;
                }
            }

            // This configuration lookup hits the database on every call, before any filter on the
            // event rows is applied.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);

            // No matching configuration means no tables to union, so the empty string tells the
            // caller to stop.
            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }

            #region 为需要删除字段的主表创建该字段

            int summaryFieldMaxLen = 0;
            foreach (var r in dt.Rows)
            {
                summaryFieldMaxLen = Math.Max((r as DataRow)["摘要字段"].ToString().Split(',').Length, summaryFieldMaxLen);
            }

            // Builds one select per configured main table with the same column list and joins them
            // with union all. With two tables the result is select … from A with(nolock) union all
            // select … from B with(nolock); the break skips a trailing union after the last table.
            sql = @"select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,处理站点,是否删除";
            List<string> lstNeedAlterTable = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow r = dt.Rows[i];
                // Every main table needs 是否删除 because the select list and the later filter name
                // it. Tables without it are collected here, and the column is added as int in one
                // call before the SQL is returned.
                if (!DatabaseHelper.Instance.ExistColumn(r["事件主表"].ToString(), "是否删除", ref msg))
                {
                    lstNeedAlterTable.Add(r["事件主表"].ToString());
                }
                sql += string.Format(@" from {0} with(nolock)", r["事件主表"].ToString());

                if (i + 1 >= dt.Rows.Count) break;
                sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,处理站点,是否删除";
            }
            if (lstNeedAlterTable.Count > 0)
            {
                DatabaseHelper.Instance.InsertColumn(lstNeedAlterTable.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref msg);
            }
            #endregion

            string hashQueryTableName = "CIV_NOW_LANDFLOWGLOB";
            // With hashQuery true the text becomes inner hash join, a SQL Server join hint on the
            // join to 工单流程状态表; false leaves a plain inner join.
            string hashQueryKeyWord = hashQuery ? "hash" : "";

            // Wraps the union as T and joins each event to its work order, current flow record,
            // flow, node, handler name and the flow's 办理页面. The user join is a left join, so rows
            // without a known handler are kept.
            sql = string.Format(@"
            select T.*
            ,landNow.ID0, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点名称,
            caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,flowConfig.办理页面
            from ({0}) T
            inner {1} join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号
            join {2} landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称"
            , sql, hashQueryKeyWord, hashQueryTableName);

            // The outer distinct and all later filters work on the column names of this wrapped
            // result, which is why they are unqualified.
            sql = string.Format("select distinct mainTable.* from ({0}) mainTable ", sql);

            // Rows whose 是否删除 is null count as not deleted, which covers rows in tables where the
            // column was just added.
            sql += " where (是否删除 is null or 是否删除 <> 1) ";

            if (!string.IsNullOrWhiteSpace(station))
            {
                //处理站点
                //多选2个以上代表指派人的事件
                //某人所在的站点该人有权限
                string[] stations = station.Split(',');
                List<string> orConds = new List<string>();
                for (int i = 0; i < stations.Length; i++)
                {
                    // Each station matches 处理站点 as the whole value or as a comma-separated entry
                    // at the start, middle or end: A matches A, A,B, B,A,C and B,A but not AB. The
                    // conditions are or-ed, so any one station is enough.
                    orConds.Add(" (处理站点='" + stations[i].Replace("'", "''") + "' or 处理站点 like '%," + stations[i].Replace("'", "''") + ",%' or 处理站点 like '" + stations[i].Replace("'", "''") + ",%' or 处理站点 like '%," + stations[i].Replace("'", "''") + "') ");
                }
                sql += " and (" + string.Join("or", orConds) + ")";
            }

            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ",
                    string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }

            // The trimmed text is matched as a substring of 事件编号, 工单编号, 上报人名称 or 上报人部门.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                sql += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%')", eventInfo.Replace("'", "''"));
            }

            // The range applies only when both ends are given, and a from value that fails to
            // parse stays DateTime.MinValue. The from value is parsed under the thread's existing
            // culture. The thread culture is then set to zh-CN, which both ToString calls use and
            // which stays set on the thread after this method returns.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dateTimeFrom = new DateTime();
                DateTime.TryParse(dateFrom, out dateTimeFrom);

                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime dateTimeTo = ToolMethod.GetRightDateTo(dateTo);

                sql += string.Format(" and 承办时间 >= '{0}' and 承办时间 <= '{1}'",
                    dateTimeFrom.ToString(), dateTimeTo.ToString());
            }

            // Same range rule as above, applied to 上报时间; if the earlier range ran, the culture is
            // already zh-CN when this from value is parsed.
            if (!string.IsNullOrEmpty(reporDateFrom) && !string.IsNullOrEmpty(reporDateTo))
            {
                DateTime dateTimeFrom = new DateTime();
                DateTime.TryParse(reporDateFrom, out dateTimeFrom);

                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime dateTimeTo = ToolMethod.GetRightDateTo(reporDateTo);

                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'",
                    dateTimeFrom.ToString(), dateTimeTo.ToString());
            }

            // Flow names are filtered a second time here, on 流程名称 taken from the flow table in the
            // joined result.
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and 流程名称 in ({0})",
                string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }

            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql += string.Format(" and 节点名称 in ({0})",
                string.Join(",", flowNodeName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }

            // 是否结束 values go through ToQuotedValueList, so spaces and quotes around each item are
            // stripped, unlike the other lists.
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                sql += string.Format(" and 是否结束 in ({0})",
                    ToQuotedValueList(caseState));
            }
            return sql;
        }

        /// <summary>
        /// Builds the count query with the same configuration lookup, column check, union and
        /// filters as GetCaseOverviewBoxSqlV3, so it has the same side effects and the same
        /// empty-string result. It differs in selecting only distinct ID0 and in not joining
        /// 工单流程配置表. A filter added to one method is not seen by the other, so the count and the
        /// rows agree only while both are kept in step.
        /// </summary>
        public static string GetCaseOverviewBoxSqlV3ForNum(string sysType = "业务系统",
                                                     string eventType = "",
                                                     string businessType = "",
                                                     string operType = "",
                                                     string station = "",
                                                     string eventState = "",
                                                     string eventInfo = "",
                                                     string dateFrom = "",
                                                     string dateTo = "",
                                                     string flowName = "",
                                                     string flowNodeName = "",
                                                     string caseState = "",
                                                     string userId = "",
                                                     string reporDateFrom = "",
                                                     string reporDateTo = "", bool hashQuery = true)
        {
            string msg = "";


            string sql = @"select distinct 工单事件配置表.* from 工单事件配置表 
                             join [工单事件流程配置表] on 工单事件配置表.[事件名称]=工单事件流程配置表.事件名称
                             where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and 工单事件配置表.业务类型 in ({0}) ",
                    string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(" and 工单事件配置表.事件名称 in ({0}) ",
                    string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and 工单事件流程配置表.[流程名称] in ({0}) ",
                    string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and 工单事件配置表.事件权限 not like '%,工程管理%'"; break;

                    case "工程管理":
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType); break;

                    default:
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType.Replace("'", "''")); break;
                }
            }



            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);

            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }

            #region 为需要删除字段的主表创建该字段

            int summaryFieldMaxLen = 0;
            foreach (var r in dt.Rows)
            {
                summaryFieldMaxLen = Math.Max((r as DataRow)["摘要字段"].ToString().Split(',').Length, summaryFieldMaxLen);
            }

            sql = @"select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,处理站点,是否删除";
            List<string> lstNeedAlterTable = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow r = dt.Rows[i];
                if (!DatabaseHelper.Instance.ExistColumn(r["事件主表"].ToString(), "是否删除", ref msg))
                {
                    lstNeedAlterTable.Add(r["事件主表"].ToString());
                }
                sql += string.Format(@" from {0} with(nolock)", r["事件主表"].ToString());

                if (i + 1 >= dt.Rows.Count) break;
                sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,处理站点,是否删除";
            }
            if (lstNeedAlterTable.Count > 0)
            {
                DatabaseHelper.Instance.InsertColumn(lstNeedAlterTable.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref msg);
            }
            #endregion

            string hashQueryTableName = "CIV_NOW_LANDFLOWGLOB";
            // Both builders receive true from the caller in this file, so the count uses the same
            // hash join as the row query.
            string hashQueryKeyWord = hashQuery ? "hash" : "";

            sql = string.Format(@"
            select T.*
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点名称,
	        caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束
            from ({0}) T
            inner {1} join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号
            join {2} landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID"
            , sql, hashQueryKeyWord, hashQueryTableName);

            // Counting distinct ID0 counts current flow records, which is the same key the row
            // query's StepID is read from.
            sql = string.Format("select distinct mainTable.ID0 from ({0}) mainTable ", sql);

            // The same deletion rule as the row query, so deleted events are left out of the total
            // as well.
            sql += " where (是否删除 is null or 是否删除 <> 1) ";

            if (!string.IsNullOrWhiteSpace(station))
            {
                //处理站点
                //多选2个以上代表指派人的事件
                //某人所在的站点该人有权限
                string[] stations = station.Split(',');
                List<string> orConds = new List<string>();
                for (int i = 0; i < stations.Length; i++)
                {
                    orConds.Add(" (处理站点='" + stations[i].Replace("'", "''") + "' or 处理站点 like '%," + stations[i].Replace("'", "''") + ",%' or 处理站点 like '" + stations[i].Replace("'", "''") + ",%' or 处理站点 like '%," + stations[i].Replace("'", "''") + "') ");
                }
                sql += " and (" + string.Join("or", orConds) + ")";
            }

            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ",
                    string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }

            // Same substring search as the row query, over the same four columns.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                sql += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%')", eventInfo.Replace("'", "''"));
            }

            // Same date handling as the row query, including setting the thread culture to zh-CN.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dateTimeFrom = new DateTime();
                DateTime.TryParse(dateFrom, out dateTimeFrom);

                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime dateTimeTo = ToolMethod.GetRightDateTo(dateTo);

                sql += string.Format(" and 承办时间 >= '{0}' and 承办时间 <= '{1}'",
                    dateTimeFrom.ToString(), dateTimeTo.ToString());
            }

            if (!string.IsNullOrEmpty(reporDateFrom) && !string.IsNullOrEmpty(reporDateTo))
            {
                DateTime dateTimeFrom = new DateTime();
                DateTime.TryParse(reporDateFrom, out dateTimeFrom);

                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime dateTimeTo = ToolMethod.GetRightDateTo(reporDateTo);

                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'",
                    dateTimeFrom.ToString(), dateTimeTo.ToString());
            }

            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and 流程名称 in ({0})",
                string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }

            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql += string.Format(" and 节点名称 in ({0})",
                string.Join(",", flowNodeName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }

            // 是否结束 values are quoted the same way as in the row query, so both queries see
            // identical case-state lists.
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                sql += string.Format(" and 是否结束 in ({0})",
                    ToQuotedValueList(caseState));
            }
            return sql;
        }
        #endregion
    }
}
