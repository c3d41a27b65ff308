/*
 * Builds and runs the work-order overview query for the business handling screen, and also
 * produces repair statistics and map-point coordinate lists. GetCaseOverviewBoxSqlV2ZL first reads
 * the event configuration. It then assembles a UNION ALL over every matching event main table with
 * the same set of 摘要 columns, wraps that in joins to each case's current flow step and node
 * configuration, and appends the caller's filters. GetCaseOverviewBoxWithPagingZL pages that SQL,
 * runs the count and the page query on two threads, and maps each row into CaseItemZL with
 * summaries, delay and overtime data. EscapeSqlText doubles single quotes in values placed inside
 * SQL string literals.
 */
using System;
using DBTool = CityServer.Lawer.DBTool;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Web;
using System.Globalization;
using System.Threading;
using Robot;
using TelnoDex;
using Peldavia.CaresApply.DAL;
using NPOI.HSSF.UserModel;
using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using NPOI.POIFS.Common;
using Peldavia.CaresWorkFlow.DataSerializableInfo;
using Peldavia.CaresApply.DAL.Common;
using NPOI.SS.UserModel;
using System.ServiceModel.Web;
using Peldavia.MapGISCitySvr.Lawer.Model;
using CityServer.TELRALIA.Model;

namespace CityServer.TELRALIA
{
    public partial class CaseManageOper
    {
        /// <summary>
        /// 获取业务办理主界面工单总览信息
        /// </summary>
        /// <param name="pageSize">每页记录条数</param>
        /// <param name="pageIndex">当前页</param>
        /// <param name="sortFields">排序字段，空格分隔</param>
        /// <param name="direction">排序方向 desc降序dsca升序</param>
        /// <param name="sysType">系统类型 参照ApplyType.XSJ_Schema</param>
        /// <param name="eventType">事件类型</param>
        /// <param name="businessType">业务类型，多个，分隔</param>
        /// <param name="operType">操作类型</param>
        /// <param name="station">积分站点,多个，分隔</param>
        /// <param name="eventState">事件状态,多个，分隔</param>
        /// <param name="eventInfo">事件编号／工单编号／上报人名称／部门／流程名称／节点名称</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="flowName">流程名称，多个，分隔</param>
        /// <param name="flowNodeName">节点名称，多个，分隔</param>
        /// <param name="belongBesiness">所属片区，多个，分隔</param>
        /// <returns></returns>
        public List<CaseItemZL> GetCaseOverviewBoxWithPagingZL(int pageSize, int pageIndex, string sortFields, string direction,
            string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo,
            string dateFrom,
            string dateTo, string flowName, string flowNodeName, string caseState, string userId, string belongBesiness, string reporDateFrom, string reporDateTo,
            out int totalNum, out string statusCode, out string errMsg)
        {
            // Returns the page of items and sets totalNum from the unpaged count. On failure it
            // returns null with statusCode 1004; otherwise statusCode stays 0000.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            string sql = "";

            List<CaseItemZL> items = new List<CaseItemZL>();
            // The unpaged SQL is kept in sqlCount for the total count, and only sqlDt receives the
            // paged form.
            sql = GetCaseOverviewBoxSqlV2ZL(sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, belongBesiness, reporDateFrom, reporDateTo);
            Robot.CaseThreadMethod obj = new Robot.CaseThreadMethod();
            obj.sqlCount = sql;

            // Paging applies only when both numbers are positive and a sort field is given;
            // otherwise the full result is fetched. Example: pageSize 20 and pageIndex 3 give
            // startIndex 41 and endIndex 61.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * (pageIndex) + 1;
                sql = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, startIndex, endIndex, direction == "desc");
            }

            obj.sqlDt = sql;

            //多线程查询数据表数据，统计数据
            Thread exThreadCount = new Thread(new ParameterizedThreadStart(obj.GetRecordCount));
            // The count query and the page query run at the same time on one shared object. Both
            // threads are joined before obj.count and obj.dt are read, so the results are complete
            // when they are used.
            exThreadCount.Start(obj);
            Thread countThread = new Thread(new ParameterizedThreadStart(obj.GetDataTable));
            countThread.Start(obj);

            exThreadCount.Join();
            countThread.Join();
            totalNum = obj.count;
            DataTable dt = obj.dt;
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            //工单延迟
            List<DelayInfo> delayTables;
            // Delay records for every case number on the page are fetched in one call and then
            // filtered per row below, rather than queried once per row.
            delayTables = EventMethod.ApplyDelayQuery(dt.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList());
            Dictionary<string, List<string>> eventNameFieldGroup = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                CaseItemZL item = new CaseItemZL();
                item.CaseNo = DBTool.ToString(dr["工单编号"]);
                item.EventCode = DBTool.ToString(dr["事件编号"]);
                item.EventName = DBTool.ToString(dr["事件名称"]);
                item.IsOver = DBTool.ToString(dr["是否结束"]);
                item.EventState = DBTool.ToString(dr["事件状态"]);
                item.Station = DBTool.ToString(dr["处理站点"]);
                item.ReportTime = DBTool.ToDateString(dr["上报时间"]);
                item.ReporterName = DBTool.ToString(dr["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(dr["上报人部门"]);
                item.XY = DBTool.ToString(dr["坐标位置"]);

                item.StepID = DBTool.ToString(dr["ID0"]);             //步骤ID
                item.FlowName = DBTool.ToString(dr["流程名称"]);
                item.FlowID = DBTool.ToString(dr["流程ID"]);
                item.ActiveID = DBTool.ToString(dr["活动ID"]);
                // The 关注 column exists only when userId is non-blank, because the SQL builder adds
                // the favourites join only in that case.
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    item.IsFav = DBTool.ToInt(dr["关注"]);
                }
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(dr["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(dr["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(dr["承办人"]);
                item.Direction = DBTool.ToString(dr["移交方向"]);
                item.Opinion = DBTool.ToString(dr["承办意见"]);
                item.BusinessType = DBTool.ToString(dr["业务类型"]);
                item.caseState = DBTool.ToString(dr["工单当前状态"]);
                //摘要
                List<string> fieldGroup = new List<string>();
                // Summary field names are looked up once per event name and cached in
                // eventNameFieldGroup for the rest of the page. fieldGroup[0] holds the
                // comma-separated primary summary field names, in the same order as the 摘要0, 摘要1…
                // columns produced by the SQL builder.
                if (!eventNameFieldGroup.ContainsKey(item.EventName))
                {
                    fieldGroup = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName);
                    eventNameFieldGroup.Add(item.EventName, fieldGroup);
                }
                else
                {
                    fieldGroup = eventNameFieldGroup[item.EventName];
                }
                string[] strPrimayFieldNames = fieldGroup[0].Split(',');
                for (int j = 0; j < strPrimayFieldNames.Length; j++)
                {
                    // Only non-blank summary values are kept. Summary joins the values with " — ",
                    // and SummaryDetail pairs each field name with its value, separated by &emsp;.
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + j].ToString()))
                    {
                        item.Summary += dt.Rows[i]["摘要" + j].ToString() + " — ";
                        item.SummaryDetail += strPrimayFieldNames[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }
                // This strips the trailing "&emsp;" (6 characters) left by the last summary entry.
                int tempIndex = item.SummaryDetail.Trim().LastIndexOf('&');
                if (tempIndex >= 0 && item.SummaryDetail.Trim().Substring(tempIndex).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(tempIndex).Trim();
                }

                // This strips the trailing dash. Example: values A and B give "A — B — "; trimmed,
                // the last '—' is the final character, so removing it and trimming again leaves "A
                // — B".
                tempIndex = item.Summary.Trim().LastIndexOf('—');
                if (tempIndex >= 0 && item.Summary.Trim().Substring(tempIndex).Length == 1)
                {
                    item.Summary = item.Summary.Remove(tempIndex).Trim();
                }

                item.DoingPage = DBTool.ToString(dr["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(dr["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(dr["关闭事件"]);
                item.OperType = DBTool.ToString(dr["操作类型"]);
                // OverTimeQuery returns a list whose first element becomes IsOverTime and whose
                // second becomes OverTimeInfo.
                List<string> overList = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                item.IsOverTime = overList[0];
                item.OverTimeInfo = overList[1];
                item.delayInfo = delayTables.Where(d => d.caseNo == item.CaseNo).ToList();
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName);
                item.BusinessCode = DBTool.ToString(dr["业务编码"]);
                item.EventMainTable = DBTool.ToString(dr["事件主表"]);
                item.FieldGroup = DBTool.ToString(dr["字段集"]);
                item.SummaryField = DBTool.ToString(dr["摘要字段"]);
                item.EventPurview = DBTool.ToString(dr["事件权限"]);
                item.IsCreate = DBTool.ToString(dr["是否发起"]);
                item.IsReport = DBTool.ToString(dr["是否上报"]);
                items.Add(item);
            }
            return items;
        }

        /// <summary>
        /// Builds the overview SQL text in two stages. Configuration queries run immediately, and
        /// tables that lack a 是否删除 column are altered immediately. The returned query itself runs
        /// later in the caller. It returns an empty string when no event configuration matches the
        /// business type, event, flow and system filters.
        /// </summary>
        public static string GetCaseOverviewBoxSqlV2ZL(string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "", string station = "", string eventState = "",
                                                       string eventInfo = "",
                                                        string dateFrom = "", string dateTo = "", string flowName = "", string flowNodeName = "", string caseState = "",
                                                        string userId = "", string belongBesiness = "", string reporDateFrom = "", string reporDateTo = "")
        {
            string colString = "";
            string baseSql = @"select distinct 工单事件配置表.* from 工单事件配置表 
                             join [工单事件流程配置表] on 工单事件配置表.[事件名称]=工单事件流程配置表.事件名称
                             where 1=1";

            //业务类型
            if(!string.IsNullOrWhiteSpace(businessType))
            {
                // Each comma-separated value is escaped and quoted into an IN list. Example: "A,B"
                // gives in ('A','B').
                baseSql += string.Format(" and 工单事件配置表.业务类型 in ({0}) ",
                string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                baseSql += string.Format(" and 工单事件配置表.事件名称 in ({0}) ",
                string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlText(a)))));
            }      

            //流程名
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                baseSql += string.Format(" and 工单事件流程配置表.[流程名称] in ({0}) ",
                string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlText(a)))));
            }

            //业务系统
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // "业务系统" excludes events whose 事件权限 contains ",工程管理". Any other system type
                // requires 事件权限 to contain "," followed by that type.
                switch (sysType)
                {
                    case "业务系统":
                        baseSql += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        baseSql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        baseSql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", EscapeSqlText(sysType));
                        break;
                }
            }

            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(baseSql);
            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }

            int primarySummaryLength = 0;                //主要摘要的最大个数
            foreach (DataRow rows in dt.Rows)
            {
                // primarySummaryLength is the largest number of summary fields over all matched
                // events. This lets every UNION ALL branch emit the same 摘要 column count. Example:
                // "地址,类型" and "地址" give 2, and the second event's 摘要1 becomes an empty string.
                primarySummaryLength = Math.Max(rows["摘要字段"].ToString().Split(',').Length, primarySummaryLength);
            }


            //是否删除
            baseSql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            // Collects event main tables that lack 是否删除. Each branch selects that column by name,
            // so the column must exist before the final query runs.
            List<string> summaryFieldList = new List<string>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                string[] primarySummaryNames = dr["摘要字段"].ToString().Split(',');
                // Field configuration is joined to information_schema.columns. Only summary fields
                // that actually exist as columns in the event main table come back, each with its
                // DATA_TYPE.
                string sqlWhereSummary = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"].ToString());
                if (primarySummaryNames.Length > 0)
                {
                    sqlWhereSummary += string.Format(" and 字段名 in ({0})",
                        string.Join(",", primarySummaryNames.Select(a => string.Format("'{0}'", a))));
                }
                DataTable tempDataTable = Robot.DatabaseHelper.Instance.ExecuteDataTable(sqlWhereSummary);

                for (int j = 0; j < primarySummaryLength; j++)
                {
                    bool hasRow = false;
                    if (primarySummaryNames.Length <= j || primarySummaryNames[j] == "")
                    {
                        baseSql += ",'' as 摘要" + j;
                        continue;
                    }

                    for (int k = 0; k < tempDataTable.Rows.Count; k++)
                    {
                        if (tempDataTable.Rows[k]["字段名"].ToString().Equals(primarySummaryNames[j]))
                        {
                            // date and datetime columns are converted with style 20 to get the
                            // yyyy-MM-dd HH:mm:ss text; other types are converted without a style.
                            // Summary fields without a matching column become an empty string.
                            if (tempDataTable.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || tempDataTable.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                            {
                                //20:表示 yyyy-MM-dd HH:mm:ss
                                baseSql += ", convert(varchar(500)," + primarySummaryNames[j] + ",20) as 摘要" + j;
                            }
                            else
                            {
                                baseSql += ", convert(varchar(500)," + primarySummaryNames[j] + ") as 摘要" + j;
                            }


                            hasRow = true;
                            break;
                        }
                    }
                    if (!hasRow)
                    {
                        baseSql += ",'' as 摘要" + j;
                    }
                }

                if (!Robot.DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", ref colString))
                 {
                     summaryFieldList.Add(dr["事件主表"].ToString());
                }



                // Each branch reads only the rows of its own event from that event's main table.
                baseSql += " from " + dr["事件主表"].ToString() + " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                // After the last configuration row the loop stops without a trailing "union all".
                // Every earlier row starts the select list of the next branch.
                if (i + 1 >= dt.Rows.Count)
                {
                    break;
                }
                baseSql += @" union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }
            //处理无是否删除的表字段
            if (summaryFieldList.Count > 0)
             {
                 // Adds an int 是否删除 column to each collected table. This is done before the caller
                 // executes the union, which selects that column.
                 Robot.DatabaseHelper.Instance.InsertColumn(summaryFieldList.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref colString);
            }


            // Default source for each case's current flow record. Row_Number partitioned by 案件编号
            // and ordered by ID0 descending keeps b = 1, the highest-ID0 row per case among rows
            // that meet one of the 历史标志 / 已办事件 combinations.
            string flowLandTable = @"(SELECT
                                *
                                FROM
                                (SELECT
                                    *, Row_Number() OVER(
                                        partition BY landEx.案件编号

                                        ORDER BY

                                            landEx.ID0 DESC
                                    ) AS b

                                FROM  LANDFLOWGLOB landEx
                                where (历史标志 = 1 and 已办事件 IS NOT NULL)
                                      or (历史标志 = 0 and 已办事件 IS NULL)
                                      or (历史标志 = 16 and 已办事件 is NULL)
                                ) t21 where b = 1) ";
            // When CaseOptimizationOper.IsAllowed is true, the CIV_NOW_LANDFLOWGLOB table replaces
            // the derived table and a log entry records the switch.
            if (DAL.CaseOptimization.CaseOptimizationOper.IsAllowed)
            {
                flowLandTable = "CIV_NOW_LANDFLOWGLOB";
                //增加日志
                CityServer.LogManager.Logger.Append(DateTime.Now, "CIV_NOW_LANDFLOWGLOB", "TelnoDex", 1,"", "查询速率优化", DBTool.GetClientIP());
            }

            // The unioned event rows are joined to case state, the chosen current flow record, the
            // flow, the node, and the event, node and flow configuration tables. The join to
            // FLOW_USERS is a left join, so cases without a matching handler keep a null 承办人.
            baseSql = string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,caseJoin.更新状态 as 工单当前状态,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            inner hash join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join {1} landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", baseSql, flowLandTable);

            if (string.IsNullOrWhiteSpace(userId))
            {
                baseSql = string.Format("select mainTable.* from ({0}) mainTable ", baseSql);
            }
            else
            {
                // With a user ID, a left join to 工单用户关注表 adds 关注 as 1 when that user follows the
                // case and 0 otherwise.
                baseSql = string.Format("select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", baseSql, EscapeSqlText(userId));
            }

            baseSql += " where 1=1 ";


            //积分站点 机构的角色所属机构（母体==积分站点） 
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Each station becomes a LIKE condition, and the conditions are joined with OR, so
                // a row matching any listed station passes.
                string[] tempStations = EscapeSqlText(station).Split(',');
                List<string> stationList = new List<string>();
                for (int i = 0; i < tempStations.Length; i++)
                {
                    stationList.Add(" 处理站点 like '%" + tempStations[i] + "%' ");
                }
                baseSql += " and (" + string.Join("or", stationList) + ")";
            }

            //条件查询字段 
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                baseSql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSqlText(a)))));
            }
          

            //所属片区
            if (!string.IsNullOrWhiteSpace(belongBesiness))
            {
                // Each area adds its own AND group, so every listed area must match. Within a
                // group, any 摘要 column may contain the text. Example: "甲,乙" with two summary
                // columns gives and (摘要0 like '%甲%' or 摘要1 like '%乙%')-style groups, one per area.
                belongBesiness = EscapeSqlText(belongBesiness.Trim());
                string[] tempBesiness = belongBesiness.Split(',');
                string belongBesinessSql = "";
                for (int i = 0; i < tempBesiness.Length; i++)
                {
                    belongBesinessSql += string.Format(" and (摘要0 like '%{0}%'", tempBesiness[i]);
                    string otherSql = "";
                    for (int j = 1; j < primarySummaryLength; j++)
                    {
                        otherSql += string.Format(" or 摘要" + j + " like '%{0}%'", tempBesiness[i]);
                    }
                    belongBesinessSql = belongBesinessSql + otherSql + ")";
                }
                baseSql += belongBesinessSql;
            }

            // The free-text search matches a substring in any of the six named columns or in any
            // 摘要 column.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = EscapeSqlText(eventInfo.Trim());
                baseSql += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);
                string otherSql = "";
                for (int i = 0; i < primarySummaryLength; i++)
                {
                    otherSql += string.Format(" or 摘要" + i + " like '%{0}%'", eventInfo);
                }
                baseSql += otherSql + ")";
            }

            //时间查询
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {

                // If dateFrom does not parse, dtFrom stays at DateTime's default value. The thread
                // culture is then set to zh-CN before ToString formats both bounds into the SQL.
                // That culture stays set on the calling thread after this method returns.
                DateTime dtFrom = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime dtTo = ToolMethod.GetRightDateTo(dateTo);
                baseSql += string.Format(" and 承办时间 >= '{0}' and 承办时间 <= '{1}'", dtFrom.ToString(), dtTo.ToString());
            }

            //上报时间查询
            if (!string.IsNullOrEmpty(reporDateFrom) && !string.IsNullOrEmpty(reporDateTo))
            {

                DateTime dtFrom = new DateTime();
                DateTime.TryParse(reporDateFrom, out dtFrom);
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime dtTo = ToolMethod.GetRightDateTo(reporDateTo);
                baseSql += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dtFrom.ToString(), dtTo.ToString());
            }

            //操作类型
            if (!string.IsNullOrWhiteSpace(operType))
            {
                baseSql += string.Format(" and 操作类型='{0}'", EscapeSqlText(operType));
            }

            //流程名
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                baseSql += string.Format(" and 流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlText(a)))));
            }
            //节点名
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                baseSql += string.Format(" and 节点名称 in ({0})", string.Join(",", flowNodeName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlText(a)))));
            }


            //省台账工单状态
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                // Only entries that parse as integers are kept, rewritten in invariant form.
                // Example: "1, x,0" gives in (1,0). If none parse, "and 1=0" returns no rows.
                List<string> caseStateList = new List<string>();
                foreach (string a in caseState.Split(','))
                {
                    int state;
                    if (int.TryParse(a.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out state))
                    {
                        caseStateList.Add(state.ToString(CultureInfo.InvariantCulture));
                    }
                }
                baseSql += caseStateList.Count > 0
                    ? string.Format(" and 是否结束 in ({0})", string.Join(",", caseStateList))
                    : " and 1=0";
            }

            // This condition is always appended, so rows marked 是否删除 = 1 are excluded whatever
            // other filters apply.
            baseSql += @" and (是否删除 is null or 是否删除 <> 1)";
           
            return baseSql;
        }

        /// <summary>
        /// 获取维修统计信息
        /// </summary>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="companyName">分公司名称：all.全部 给水，节水...</param>
        /// <param name="station">所属片区： 逸夫 陈山...</param>
        /// <param name="errMsg"></param>
        /// <param name="num"></param>
        /// <returns></returns>
        public WXlist GetMaintenanceList(string dateFrom, string dateTo, string companyName,string station, out string errMsg, out int num)
        {
            // Returns three lists: counts per worker, counts per repair station split by 是否归属自来水,
            // and per-station counts for each of the last 21 days. A blank companyName returns an
            // empty WXlist with an error message.
            num = 0;
            errMsg = "";
            WXlist xlist = new WXlist(); //第一个list为施工者统计 第二个 维修所统计 第三个近21天的数据
            List<SensorItemModal> table = new List<SensorItemModal>();  //施工者
            List<SensorItemModal> statistics = new List<SensorItemModal>();  //维修所
            List<SensorItemModal> eventStatistics = new List<SensorItemModal>(); //日期统计
            if(string.IsNullOrWhiteSpace(companyName))
            {
                errMsg = "分公司不能为空！";
                return xlist;
            }
            // Lists user names and their repair stations. Stations are groups whose code starts
            // with the code of a top-level group (类型 1, 级别 '1') whose name contains companyName,
            // followed by "-", and whose own name contains 维修所.
            string userSql = @"select A.名称 as 用户名,C.名称 as 维修所 from flow_users A join flow_user_role B on A.用户ID = B.用户ID
                                     join (select 机构ID,名称 from  flow_groups where 编码 like 
                                    (select 编码 from flow_groups where 类型= 1 and 级别 = '1' and
                                     名称 like '%" + EscapeSqlText(companyName) + @"%') + '-%' and 名称 like '%维修所%' ) C on B.机构ID = C.机构ID";

            // The base case set is processed repair cases that are not deleted and have 是否归属自来水
            // set. When both dates are given, a join to 工单流程状态表 also keeps only cases whose 结束时间
            // lies strictly between them.
            string caseSql = @"select * from 维修_抢维修事件工单表 where [事件状态] = '已处理' and (是否删除  is null or 是否删除 <> 1) and 是否归属自来水 is not null";
            if(!string.IsNullOrEmpty(dateFrom) &&!string.IsNullOrEmpty(dateTo))
            {
                caseSql = @"select A.* from 维修_抢维修事件工单表 A join 工单流程状态表 B on A.工单编号 = B.工单编号
                                where A.[事件状态] = '已处理' and (A.是否删除  is null or A.是否删除 <> 1) and A.是否归属自来水 is not null
                                and B.结束时间 > '" + EscapeSqlText(dateFrom) + "' and B.结束时间 < '" + EscapeSqlText(dateTo) + "'";
            }
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Stations are OR'd LIKE conditions on 处理站点, wrapped in parentheses so they
                // combine with the earlier AND conditions as one group.
                string tempSqlStation = "(";
                for (int i = 0; i < station.Split(',').Length; i++)
                {
                    tempSqlStation += "处理站点 like '%" + EscapeSqlText(station.Split(',')[i]) + "%'";
                    if (i < station.Split(',').Length - 1)
                    {
                       tempSqlStation += " or ";
                    }
                }
                tempSqlStation += ")";
                caseSql = caseSql + " and " + tempSqlStation;
            }
            //施工者
            DataTable tempDtCase = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(@"select count(caseT.事件编号) as sum,T.用户名 from (" + caseSql + @") caseT join (" + userSql + @") T 
                                on caseT.施工者 like '%' + T.用户名 + '%' group by T.用户名");
            // A case is attributed to each user whose name appears inside its 施工者 text. A case
            // listing several workers counts once for each of them.
            foreach (DataRow drCase in tempDtCase.Rows)
            {
                SensorItemModal si = new SensorItemModal();
                si.name = DBTool.ToString(drCase["用户名"]);
                si.count = DBTool.ToInt(drCase["sum"]);
                table.Add(si);
            }

            //维修所
            foreach (DataRow drCase in CityServer.Lawer.DataBaseHelper.ExecuteDataTable(@"select count(distinct caseT.事件编号) as sum,caseT.是否归属自来水,T.维修所 from (" + caseSql + @") caseT join (" + userSql + @") T 
                                on caseT.施工者 like '%' + T.用户名 + '%' group by caseT.是否归属自来水,T.维修所").Rows)
            {
                // Station rows whose 是否归属自来水 is blank are skipped.
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(drCase["是否归属自来水"])))
                {
                    SensorItemModal si = new SensorItemModal();
                    si.name = DBTool.ToString(drCase["维修所"]);
                    si.count = DBTool.ToInt(drCase["sum"]);
                    si.state = DBTool.ToString(drCase["是否归属自来水"]);
                    statistics.Add(si);
                }
            }

            // d1 is today at midnight. The loop runs from d1 minus 20 days to d1 inclusive, which
            // is 21 days, each covering 00:00:00 to 23:59:59 with exclusive bounds.
            DateTime d1 = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00");
            for (DateTime d = d1.AddDays(-20); d <= d1; d = d.AddDays(1))
            {
                string dfrom = d.ToString("yyyy-MM-dd") + " 00:00:00";
                string dto = d.ToString("yyyy-MM-dd") + " 23:59:59";
                string caseSqlEach = @"select A.* from 维修_抢维修事件工单表 A join 工单流程状态表 B on A.工单编号 = B.工单编号
                                where A.[事件状态] = '已处理' and (A.是否删除  is null or A.是否删除 <> 1) and A.是否归属自来水 is not null
                                and B.结束时间 > '" + dfrom + @"' and B.结束时间 < '" + dto + @"'";
                if (!string.IsNullOrWhiteSpace(station))
                {
                    string tempSqlStation = "(";
                    for (int i = 0; i < station.Split(',').Length; i++)
                    {
                        tempSqlStation += "处理站点 like '%" + EscapeSqlText(station.Split(',')[i]) + "%'";
                        if (i < station.Split(',').Length - 1)
                        {
                            tempSqlStation += " or ";
                        }
                    }
                    tempSqlStation += ")";
                    caseSqlEach = caseSqlEach + " and " + tempSqlStation;
                }
                // errMsg is overwritten by every daily query, so after the loop it holds the
                // result of the last day's query.
                DataTable tempDt = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(@"select count(distinct caseT.事件编号) as sum,T.维修所 from (" + caseSqlEach + @") caseT join (" + userSql + @") T 
                                on caseT.施工者 like '%' + T.用户名 + '%' group by T.维修所", out errMsg);
                SensorItemModal tempSensor = new SensorItemModal();
                tempSensor.list = new List<SensorModal>();
                foreach (DataRow drCase in tempDt.Rows)
                {
                    SensorModal s = new SensorModal();
                    s.name = DBTool.ToString(drCase["维修所"]);
                    s.count = DBTool.ToInt(drCase["sum"]);
                    tempSensor.list.Add(s);
                }
                tempSensor.time = d.ToString("yyyy-MM-dd");
                eventStatistics.Add(tempSensor);
            }
            xlist.table = table;
            xlist.statistics = statistics;
            xlist.eventStatistics = eventStatistics;
            return xlist;
        }


        //地图点击某个点时获取工单
        public List<string> GetEventOverviewWithPagingForHeat(string condition, string pageSize, string pageIndex, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, string type, string gjlength)
        {
            // Returns the coordinate strings of the events matched by the same filters as the
            // event overview. Each coordinate string is kept as text.
            List<string> zbs = new List<string>();
            string colString = "";

            string sql = GetEventOverviewSql1(condition, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, type, gjlength);

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out colString);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                // After surrounding commas are trimmed, a value is kept when it contains "rings"
                // or splits into exactly two comma parts. Example: "113.2,23.1," becomes
                // "113.2,23.1" and is kept, while "1,2,3" is dropped.
                string xy = dt.Rows[i]["坐标位置"].ToString().Trim(',');
                if (!xy.Contains("rings") && xy.Split(',').Length != 2)
                {
                    xy = "";
                }
                if (!string.IsNullOrWhiteSpace(xy))
                {
                    zbs.Add(xy);
                }
            }
            return zbs;

        }

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            // Doubling each single quote keeps the value inside the surrounding '…' literal; for
            // example, O'Neil becomes O''Neil. A null input is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

    }
}
