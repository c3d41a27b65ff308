/*
 * Builds and runs the SQL Server queries behind the work-order overview lists, and turns each
 * result row into a CaseItemSY. GetCaseOverviewBoxWithPaging and
 * GetRepairCaseOverviewBoxWithPaging each get their SQL from their matching builder, run it
 * through DatabaseHelper.Instance, and then make per-row calls to EventMethod and GetReadCaseTime
 * for summary, overtime, delay and read-time data. Each builder first reads 工单事件配置表 to learn which
 * event tables to UNION, and may add a missing 是否删除 column to those tables before the query runs.
 * The repair variant also filters rows by whether their 爆管位置 lies inside a drawn polygon, using
 * IsPolygonContainPoint. SqlText, SqlOrderList and SqlIntList shape caller values before they are
 * concatenated into SQL text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using CityServer.EvleVik.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Robot;
using CityWorkFlow.Module;
using TelnoDex;
using CityServer.Lawer;
using Point = SyraTix.Code.Entity.Point;

namespace CityServer.EvleVik.DAL
{
    /// <summary>
    /// The class has no fields, so each call depends only on its arguments and the database. All
    /// SQL is built as concatenated text and run through the DatabaseHelper.Instance singleton.
    /// </summary>
    public class EventManageOperSY
    {
        /// <summary>
        /// 获取工单查询列表（带分页）
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CaseItemSY> GetCaseOverviewBoxWithPaging(int pageSize, int pageIndex,
            string sortFields, string direction,
            string sysType, string eventType, string businessType, string operType, string station, string eventState,
            string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId
            , string reporDateFrom, string reporDateTo, string inspectMode, string position, string caliber, string material, string leakMode,
            string leakPosition, string Reason
            , out int totalNum, out string statusCode, out string errMsg)
        {
            // These are the defaults for the out values: "0000" means success, and totalNum stays
            // 0 when no event configuration matches.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            //返回的状态最近工单记录线（包含时间节点信息），工单基本信息列表
            List<CaseItemSY> ret = new List<CaseItemSY>();
            #region 获取条数（重新拼接根据主表查询的SQL数据）

            // The builder returns the full filtered query with no paging. The same text is used
            // first for the record count and then, possibly wrapped, for the page of data.
            string sqlForCount = GetCaseOverviewBoxSqlV2(sysType,
               eventType, businessType, operType, station, eventState, eventInfo,
            dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo,
            inspectMode, position, caliber, material, leakMode, leakPosition, Reason);
            // An empty string means no 工单事件配置表 rows passed the filters. The caller then gets an
            // empty list with status "0000", not null.
            if (string.IsNullOrEmpty(sqlForCount))
            {
                return ret;
            }
            // The count runs over the unpaged SQL, so totalNum is the number of all matching rows
            // and not just the rows on the requested page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlForCount, ref errMsg);

            #endregion

            // Only plain column names with an optional asc/desc survive this step. If none
            // survive, the paging branch is skipped and every matching row is loaded.
            sortFields = SqlOrderList(sortFields);
            //获取分页的
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                //优化 分页筛选页码对应的条数
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                // For pageSize 20 and pageIndex 3, beginIndex is 41 and endIndex is 61. Which
                // bounds are inclusive is decided inside GetPagedQuerySql2. Descending order is
                // chosen only when direction is exactly the lowercase string "desc".
                int endIndex = pageSize * pageIndex + 1;

                //生成分页配置，排序配置的sql语句
                sqlForCount = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlForCount, sortFields, beginIndex, endIndex,
                    direction == "desc");
            }

            // This runs either the paged query or the whole unpaged query, depending on the branch
            // above. errMsg is the same ref variable the count call used.
            DataTable dtLog = DatabaseHelper.Instance.ExecuteDataTable(sqlForCount, ref errMsg);
           
            // On a query failure the method returns null with status "1004". This differs from the
            // empty list returned when no configuration matched.
            if (dtLog == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            #region 处理延时

            // All case numbers on the page are collected first, so delay records are fetched in
            // one call instead of once per row.
            var caseNo = dtLog.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList();
            var delayModel = EventMethod.ApplyDelayQuery(caseNo);
            #endregion
            
            //因为每个列表返回的字段不同,缓存每个事件返回摘要字段
            Dictionary<string,List<string>> dicSummaryName=new Dictionary<string, List<string>>();
            // The row order is the order set by the SQL. Each row becomes exactly one CaseItemSY.
            for (int rowIndex = 0; rowIndex < dtLog.Rows.Count; rowIndex++)
            {
                DataRow row = dtLog.Rows[rowIndex];
                //创建每个工单反映基本信息的数据模型
                CaseItemSY item = new CaseItemSY();
                // These column names are the aliases and columns produced by
                // GetCaseOverviewBoxSqlV2. Renaming one there without changing it here throws when
                // the column is read.
                item.CaseNo = DBTool.ToString(row["工单编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                item.IsOver = DBTool.ToString(row["是否结束"]);
                item.EventState = DBTool.ToString(row["事件状态"]);
                item.Station = DBTool.ToString(row["处理站点"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.ReporterName =DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                item.XY = DBTool.ToString(row["坐标位置"]);

                // ID0, 流程ID and 活动ID come from landNow, the newest LANDFLOWGLOB row for the case,
                // so they describe the current step.
                item.StepID = DBTool.ToString(row["ID0"]);
                item.FlowName = DBTool.ToString(row["流程名称"]);
                item.FlowID = DBTool.ToString(row["流程ID"]);
                item.ActiveID = DBTool.ToString(row["活动ID"]);

                // The 关注 column exists only when the builder received a non-blank userId. Reading
                // it without one would fail, so the guard must match the builder's branch.
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    item.IsFav = DBTool.ToInt(row["关注"]);
                }

                //目前通过节点配置表的节点名称去查询节点的配置信息。//然而缺失的id信息将会导致workflow中处理不了
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(row["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(row["承办人"]);
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);
                item.BusinessType = DBTool.ToString(row["业务类型"]);
                item.caseState = DBTool.ToString(row["工单当前状态"]);

                // This is an exact comparison with the same test in the builder. Only then does
                // the SQL join 爆管抢修工程工单表 and the name list, so a comma list that includes 维修工程
                // does not qualify.
                if (flowName == "维修工程")
                {
                    item.repairTime = DBTool.ToString(row["完工时间"]);
                    item.repairPlace = DBTool.ToString(row["漏水位置"]);
                    item.material = DBTool.ToString(row["管材"]);
                    item.caliber = DBTool.ToString(row["管径"]);
                    item.inspectionMode = DBTool.ToString(row["检漏方式"]);
                    item.leakageMode = DBTool.ToString(row["漏水方式"]);
                    item.position = DBTool.ToString(row["漏水部位"]);
                    item.leakageReason = DBTool.ToString(row["漏水原因"]);
                    item.repairman = DBTool.ToString(row["name"]);
                    item.Situation = DBTool.ToString(row["复核情况说明"]);
                }

                
                //获取事件摘要和分摘要拼接
                List<string> typeconfig = new List<string>();
                // Summary field names are cached by event name, so GetSummaryFieldName runs once
                // per distinct event on the page. Later rows of the same event reuse the cached
                // list.
                if (!dicSummaryName.ContainsKey(item.EventName))
                {
                    typeconfig = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName);
                    dicSummaryName.Add(item.EventName, typeconfig);
                }
                else
                {
                    typeconfig = dicSummaryName[item.EventName];
                }
                // The first entry of the config is a comma list of display names. Position i pairs
                // with column 摘要i, which the builder made as a varchar of the i-th configured
                // field.
                string[] summaryFiledArr = typeconfig[0].Split(',');
                for (int colIndex = 0; colIndex < summaryFiledArr.Length; colIndex++)
                {
                    // Blank summary values are skipped. They add neither a separator to Summary
                    // nor a label to SummaryDetail.
                    string summaryValue= dtLog.Rows[rowIndex]["摘要" + colIndex.ToString()].ToString();
                    //为空，则不拼接字段和字段值
                    if (string.IsNullOrWhiteSpace(summaryValue))
                    {
                        continue;
                    }
                    // For values 甲 and 乙 at positions 0 and 1, Summary grows to "甲 — 乙 — ", which
                    // still carries a trailing separator to cut below.
                    item.Summary += dtLog.Rows[rowIndex]["摘要" + colIndex.ToString()].ToString() + " — ";

                    item.SummaryDetail += summaryFiledArr[colIndex] + "：" +
                                          dtLog.Rows[rowIndex]["摘要" + colIndex.ToString()].ToString() + "&emsp;";
                }
                // A trimmed detail ending in "&emsp;" has a six-character tail from the last '&'.
                // Only that trailing separator is cut, so an '&' inside a value is left alone.
                int lastindex = item.SummaryDetail.Trim().LastIndexOf('&');
                // For display names 名 and 号 with values 甲 and 1, the detail is
                // "名：甲&emsp;号：1&emsp;". After the cut it becomes "名：甲&emsp;号：1".
                if (lastindex >= 0)
                {
                    if (item.SummaryDetail.Trim().Substring(lastindex).Length == 6)
                        item.SummaryDetail = item.SummaryDetail.Remove(lastindex).Trim();
                }
                // Using the earlier example, the trimmed "甲 — 乙 —" has its last '—' at index 6
                // with a tail of length 1. Remove(6) then Trim gives "甲 — 乙".
                lastindex = item.Summary.Trim().LastIndexOf('—');
                if (lastindex >= 0)
                {
                    if (item.Summary.Trim().Substring(lastindex).Length == 1)
                        item.Summary = item.Summary.Remove(lastindex).Trim();
                }

                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);

                // This is a separate lookup for each row. Element 0 fills the overtime flag and
                // element 1 the overtime text.
                var overttimeinfo = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                item.IsOverTime = overttimeinfo[0];
                item.OverTimeInfo = overttimeinfo[1];

                // The single batch of delay records is filtered here to this case. Any match marks
                // IsApplyDelay as "1".
                item.delayInfo = delayModel.Where(d => d.caseNo == item.CaseNo).ToList();
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";

                // This runs one scalar query per row, with no user filter because no userID is
                // passed.
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName);//添加节点阅读时间

                // These configuration values come from the eventConfig join on 事件名称 in the
                // builder's outer query.
                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);

                //将每个工单的基本信息添加到返回的结果中
                ret.Add(item);
            }

            // The list holds one item per row of the page, in query order.
            return ret;
        }
        /// <summary>
        /// 获取工单查询主表Sql语句
        /// </summary>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static string GetCaseOverviewBoxSqlV2(string sysType = "业务系统", string eventType = "", string businessType = "",
                       string operType = "", string station = "", string eventState = "", string eventInfo = "",
          string dateFrom = "", string dateTo = "", string flowName = "", string flowNodeName = "", string caseState = "", string userId = "",
          string reporDateFrom = "", string reporDateTo = "",
            string inspectMode = "", string position = "", string caliber = "", string material = "", string leakMode = "", string leakPosition = "",
          string Reason = "")
        {
            // This local errMsg is passed to the configuration and column checks but is never
            // returned to the caller.
            string errMsg = "";
            //查询工单事件的配置表，生成UNION ALL 语句
            string sql = @"select * from 工单事件配置表 where 1=1";


            //按照业务类型筛选工单
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Each comma item is escaped and quoted. For example, "A,B'C" becomes 'A','B''C',
                // giving 业务类型 in ('A','B''C').
                sql += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }

            //按照事件类型筛选工单
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                //查询列表工单的来源
                switch (sysType)
                {
                    // 事件权限 is matched as a comma-prefixed substring. 业务系统 excludes events whose
                    // permission text contains ",工程管理", and any other value requires ",value" to
                    // appear.
                    case "业务系统":
                        sql += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        // The inserted value here is always the case label 工程管理 itself, so no
                        // escaping is applied.
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);//emp工程管理
                        break;
                    default:
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", SqlText(sysType));
                        break;
                }
            }

            // This reads the event configuration rows. Each row names a 事件主表 that becomes one
            // branch of the UNION ALL.
            DataTable dtConfigTable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // A null or empty configuration result stops the build. The callers treat "" as "no
            // rows".
            if (dtConfigTable == null || dtConfigTable.Rows.Count == 0)
            {
                return "";
            }
            //计算摘要的最大长度
            int maxSummaryCount = 0;
            // The widest 摘要字段 list sets how many 摘要 columns every branch must expose. For lists
            // "a,b" and "c,d,e" the result is 3.
            foreach (DataRow row in dtConfigTable.Rows)
            {
                // Split always yields at least one element, so an empty 摘要字段 still counts as 1.
                int tempCount = row["摘要字段"].ToString().Split(',').Length;
                maxSummaryCount = Math.Max(tempCount, maxSummaryCount);
            }
            // The fixed column list must be identical in every UNION ALL branch. Only the 摘要
            // columns vary by table, and they are padded to the same count.
            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            List<string> lackColumnTableName = new List<string>();//记录缺少"是否删除"字段的数据表
            // Each configuration row adds a SELECT over its own 事件主表, limited to its own 事件名称.
            for (int i = 0; i < dtConfigTable.Rows.Count; i++)
            {
                DataRow row = dtConfigTable.Rows[i];
                //摘要技术字段、根据技术字段从表字段字段控制表查询页面控制字段
                string[] colSummary = row["摘要字段"].ToString().Split(',');
                // Joining with information_schema.columns returns only configured fields that
                // really exist in the table, together with their DATA_TYPE.
                string sqlCol = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", row["事件主表"].ToString());
                if (colSummary.Length != 0)
                {
                    sqlCol += string.Format(" and 字段名 in ({0})", string.Join(",", colSummary.Select(a => string.Format("'{0}'", a))));
                }
                // If this lookup returns no rows, every summary slot for this table falls back to
                // an empty literal.
                DataTable dtCol = DatabaseHelper.Instance.ExecuteDataTable(sqlCol);

                // Slots beyond this table's own summary fields are filled so that all branches
                // have 摘要0 to 摘要(maxSummaryCount-1).
                for (int j = 0; j < maxSummaryCount; j++)
                {
                    bool flag = false;

                    //当原来的摘要字段不足预留摘要字段0,1,2
                    if (colSummary.Length <= j || colSummary[j] == "")
                    {
                        // An empty literal keeps the column position aligned when a table has
                        // fewer summary fields or a blank entry.
                        sql += ",'' as 摘要" + j;
                        continue;
                    }

                    // This searches the looked-up columns for the configured field name at
                    // position j.
                    for (int k = 0; k < dtCol.Rows.Count; k++)
                    {
                        //当配置表智障了摘要字段时，else塞入''as摘要
                        if (dtCol.Rows[k]["字段名"].ToString().Equals(colSummary[j]))
                        {
                            // Date and datetime values are converted with style 20, the yyyy-mm-dd
                            // hh:mi:ss form. Other types are converted without a style, so every
                            // 摘要 column is text.
                            if (dtCol.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || dtCol.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                sql += ", convert(varchar(500)," + colSummary[j] + ",20) as 摘要" + j;
                            else
                                sql += ", convert(varchar(500)," + colSummary[j] + ") as 摘要" + j;
                            flag = true;
                            break;
                        }
                    }

                    // A field that is listed in 摘要字段 but missing from the lookup still gets an
                    // empty 摘要j, so the column count stays fixed.
                    if (!flag)
                    {
                        sql += ",'' as 摘要" + j;
                    }
                }
                //判断数据库是否存在“是否删除”字段，没有就添加“是否删除”字段，默认值为0
                if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", ref errMsg))
                {
                    // The branch already selects 是否删除. Tables that lack it are collected here so
                    // the column can be added before the query runs.
                    lackColumnTableName.Add(row["事件主表"].ToString());
                }
                // The table name and 事件名称 come from the configuration table and are placed into
                // the SQL as they are.
                sql += " from " + row["事件主表"].ToString() + " where 事件名称 = '" + row["事件名称"].ToString() + "'";
                // Stopping after the last row avoids a dangling "union all" at the end of the
                // statement.
                if (i + 1 >= dtConfigTable.Rows.Count)
                {
                    break;
                }
                // The next branch repeats the same fixed column list, so its columns line up with
                // the first branch.
                sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }
            //添加“是否删除”字段，默认值为0
            if (lackColumnTableName.Count > 0)
            {
                // This changes the schema as a side effect of building a query. It adds an int
                // 是否删除 column to every collected table, so the SELECTs above can refer to it.
                bool flag = DatabaseHelper.Instance.InsertColumn(lackColumnTableName.ToArray(),
                    new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }

            //拼接完整sql(合并工单进展表、最近历史工单表、工单的流程&节点信息表以及配置表)
            sql = string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,caseJoin.更新状态 as 工单当前状态,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            inner hash join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join  
            (SELECT
	        *
            FROM
            (SELECT
				*, Row_Number () OVER (
					partition BY landEx.案件编号
					ORDER BY
						landEx.ID0 DESC
				) AS b
			FROM  LANDFLOWGLOB landEx where (已办事件 IS NOT NULL and 历史标志 = 1) or (已办事件 IS NULL and 历史标志 = 0 )
             or (历史标志=16 and 已办事件 is NULL) 
             --or (历史标志=1 and 已办事件 is NULL)
			) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", sql);

            //增加当前案件是否被某用户查件的状态
            if (string.IsNullOrWhiteSpace(userId))
            {
                // At this point sql joins the unioned event rows to 工单流程状态表 and to the newest
                // LANDFLOWGLOB row per 案件编号, picked by Row_Number over ID0 descending. It then
                // adds flow, node, user and config data. Every join except the user join is inner,
                // so cases without matching rows drop out. 承办人 may be null.
                sql = string.Format(@"select mainTable.* from ({0}) mainTable ", sql);
            }
            else
            {
                // 关注 is 1 only when a favourite row exists for this order and the given user (userId).
                sql = string.Format(@"select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", sql, SqlText(userId));
            }

            //查询工单管理界面的概览
            sql += " where 1=1 ";

            //按照事件处理站点筛选工单
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Each station is matched as a substring, and the matches are OR-ed together.
                // "A,B" gives "( 处理站点 like '%A%' or 处理站点 like '%B%' )".
                string[] arry_station = station.Split(',');

                List<string> list_str = new List<string>();

                for (int i = 0; i < arry_station.Length; i++)
                {
                    list_str.Add(" 处理站点 like '%" + SqlText(arry_station[i]) + "%' ");
                }
                // The OR group is wrapped in parentheses so it combines correctly with the
                // following AND conditions.
                sql += " and (" + string.Join("or", list_str) + ")";
            }

            //按照事件状态筛选工单
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // Event states must match exactly, one quoted item per comma entry.
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }


            //事件或工单的零散信息 有 【事件编号、工单编号、上报人名称、上报人部门、流程名称、节点名称、摘要*（除去隐藏的摘要字段）】
            //【还无承办人、流程状态...】无这些遗漏
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The keyword is trimmed and escaped once, then reused in every LIKE below.
                eventInfo = SqlText(eventInfo.Trim());
                // Each listed column is tested with the same substring pattern.
                sql += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);
                string sqlOr = "";
                // Every 摘要 slot is searched too, which works because the builder made them all
                // text.
                for (int i = 0; i < maxSummaryCount; i++)
                    sqlOr += string.Format(" or 摘要" + i + " like '%{0}%'", eventInfo);
                // The closing parenthesis ends the OR group opened in the line before the loop.
                sql += sqlOr + ")";
            }

            //按照承办时间筛选工单
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dt1 = DateTime.Now;
                // TryParse always writes its out value, so an unparsable dateFrom leaves dt1 as
                // DateTime.MinValue.
                DateTime.TryParse(dateFrom, out dt1);
                // This sets the culture of the calling thread, and the setting stays after this
                // method returns. dt1 is parsed before the change, while both bounds are formatted
                // after it.
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");

                // The upper bound comes from ToolMethod.GetRightDateTo, not from a direct parse of
                // dateTo.
                var dt2 = ToolMethod.GetRightDateTo(dateTo);
                // Both bounds are inclusive and written as culture-formatted text for SQL Server
                // to convert. The filter is applied only when both dates are given.
                sql += string.Format(" and 承办时间 >= '{0}' and 承办时间 <= '{1}'", dt1.ToString(), dt2.ToString());
            }
            //按照上报时间筛选工单
            if (!string.IsNullOrEmpty(reporDateFrom) && !string.IsNullOrEmpty(reporDateTo))
            {
                DateTime dt1 = DateTime.Now;
                // The same parsing and culture steps as the 承办时间 filter apply here to 上报时间.
                DateTime.TryParse(reporDateFrom, out dt1);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");

                var dt2 = ToolMethod.GetRightDateTo(reporDateTo);
                // Both bounds are again inclusive and used only when both report dates are
                // supplied.
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dt1.ToString(), dt2.ToString());
            }

            //按照节点操作方向筛选工单
            if (!string.IsNullOrWhiteSpace(operType))
            {
                // 操作类型 comes from the node config join and must match exactly.
                sql += string.Format(" and 操作类型='{0}'", SqlText(operType));
            }

            //按照流程的名称筛选工单
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                // Flow names are matched as an exact list, so a single value of 维修工程 also triggers
                // the repair wrapper below.
                sql += string.Format(" and 流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }

            //按照流程中当前的节点名称
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                // This filters on the current node name from FLOWNODE.
                sql += string.Format(" and 节点名称 in ({0})", string.Join(",", flowNodeName.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }

            //按照工单（流程）是否结束
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                // Only integer items are kept. For example, "0, 1,x" becomes "0,1".
                sql += string.Format(" and 是否结束 in ({0})", SqlIntList(caseState));
            }
            // Rows flagged 1 are hidden. Rows whose 是否删除 is null are kept.
            sql += " and (是否删除 is null or 是否删除 <> 1)";

            //水务维修工单,数据库中表字符进行筛选
            if (flowName == "维修工程")
            {
                // This wraps the query with left joins to 爆管抢修工程工单表 and to a per-case list of 名称
                // values for 现场作业 steps in 维修工程. The list is built with FOR XML PATH, and STUFF
                // removes its leading comma.
                sql = @"select t.*,t1.完工时间,t1.漏水位置,t1.管径,t1.管材,t1.检漏方式,t1.漏水方式,t1.漏水部位,t1.漏水原因,t1.复核情况说明,t7.name from (" + sql + @") t left join 爆管抢修工程工单表 t1 on t.工单编号 = t1.工单编号 
                            left join (select 案件编号,stuff((select ','+名称 from (select t2.案件编号,t5.名称 from LANDFLOWGLOB t2 
                            left join FLOWCTRLTBL t3 on t2.流程ID = t3.流程ID left join FLOWNODE t4 on t2.活动ID = t4.活动ID 
                            left join FLOW_USERS t5 on t2.承办人ID = t5.用户ID where t3.流程名称 = '维修工程' and t4.节点名称 = '现场作业') as t7 
                            where t6.案件编号=案件编号 for xml path('')),1,1,'') as name from (select t2.案件编号,t5.名称 from LANDFLOWGLOB t2 
                            left join FLOWCTRLTBL t3 on t2.流程ID = t3.流程ID left join FLOWNODE t4 on t2.活动ID = t4.活动ID 
                            left join FLOW_USERS t5 on t2.承办人ID = t5.用户ID where t3.流程名称 = '维修工程' and t4.节点名称 = '现场作业') as t6 group by 案件编号) as t7 on t.工单编号 = t7.案件编号 where 1=1 ";

                // The repair filters compare t1 columns by exact equality. Because they are in
                // WHERE, a case with no t1 row is excluded once any of them is set.
                if (!string.IsNullOrWhiteSpace(inspectMode))
                {
                    sql += " and t1.检漏方式 = '" + SqlText(inspectMode) + "'";
                }

                if (!string.IsNullOrWhiteSpace(position))
                {
                    sql += " and t1.漏水位置 = '" + SqlText(position) + "'";
                }

                if (!string.IsNullOrWhiteSpace(caliber))
                {
                    sql += " and t1.管径 = '" + SqlText(caliber) + "'";
                }

                if (!string.IsNullOrWhiteSpace(material))
                {
                    sql += " and t1.管材 = '" + SqlText(material) + "'";
                }

                if (!string.IsNullOrWhiteSpace(leakMode))
                {
                    sql += " and t1.漏水方式 = '" + SqlText(leakMode) + "'";
                }

                if (!string.IsNullOrWhiteSpace(leakPosition))
                {
                    sql += " and t1.漏水部位 = '" + SqlText(leakPosition) + "'";
                }

                if (!string.IsNullOrWhiteSpace(Reason))
                {
                    sql += " and t1.漏水原因 = '" + SqlText(Reason) + "'";
                }
            }



            // The result is the full unsorted, unpaged query. The caller adds paging and ordering
            // around it.
            return sql;
        }

        /// <summary>
        /// 获取工单节点的阅读时间
        /// </summary>
        /// <param name="caseNo">工单编号</param>
        /// <param name="nodeName">节点名称</param>
        /// <param name="userID">用户名相关</param>
        /// <returns></returns>
        public string GetReadCaseTime(string caseNo, string nodeName = "", string userID = "")
        {
            //通过操作用户通过操作节点查看
            string userName = "";
            // A user name is looked up only when userID is given. Without it, the read time of any
            // operator at that node is returned.
            if (!string.IsNullOrWhiteSpace(userID))
                userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));

            // The query looks for a history record at this node with 移交方向 0. No ORDER BY is given,
            // so the row picked by TOP 1 is the one SQL Server happens to return first.
            string sql = string.Format("select top 1 操作时间 from [dbo].[工单历史操作记录表] where 移交方向 = 0 and 工单编号 = '{0}' and 节点名称 = '{1}'", SqlText(caseNo), SqlText(nodeName));
            // The name filter is added only when the lookup produced a non-blank name.
            if (!string.IsNullOrWhiteSpace(userName))
            {
                sql += string.Format(" and 操作人名称 = '{0}'", SqlText(userName));
            }
            // The result is a single value: the first column of the first row.
            object objt = DatabaseHelper.Instance.ExecuteScalar(sql);
            if (objt == null)
            {
                // A missing record gives an empty string instead of a date.
                return "";
            }
            // DBTool.ToDateString formats the stored 操作时间 as the returned string.
            return DBTool.ToDateString(objt);
        }

        /// <summary>
        /// 获取工单查询列表（针对爆管抢修工程）
        /// </summary>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<CaseItemSY> GetRepairCaseOverviewBoxWithPaging(string sortFields, string direction,
            string sysType, string eventType, string businessType, string operType, string station, string eventState,
            string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId
            , string reporDateFrom, string reporDateTo, string inspectMode, string position, string caliber, string material, string leakMode,
            string leakPosition, string Reason, string eventArea
            , out int totalNum, out string statusCode, out string errMsg)
        {
            // The defaults match the paging variant: status "0000" and count 0.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            //返回的状态最近工单记录线（包含时间节点信息），工单基本信息列表
            List<CaseItemSY> ret = new List<CaseItemSY>();
            #region 获取条数（重新拼接根据主表查询的SQL数据）

            // Sorting is passed into the builder and applied there as ORDER BY. This variant does
            // not page, so every matching row is loaded.
            string sqlForCount = GetRepairCaseOverviewBoxSqlV2(sysType,
               eventType, businessType, operType, station, eventState, eventInfo,
            dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo,
            inspectMode, position, caliber, material, leakMode, leakPosition, Reason, sortFields, direction);
            // No matching configuration gives an empty list with status "0000".
            if (string.IsNullOrEmpty(sqlForCount))
            {
                return ret;
            }

            #endregion

            // The failure handling matches the paging variant: null with status "1004".
            DataTable dtLog = DatabaseHelper.Instance.ExecuteDataTable(sqlForCount, ref errMsg);
            if (dtLog == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            #region 处理延时

            // As in the paging method, delay data for all rows is fetched in one call.
            var caseNo = dtLog.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList();
            var delayModel = EventMethod.ApplyDelayQuery(caseNo);
            #endregion

            //因为每个列表返回的字段不同,缓存每个事件返回摘要字段
            Dictionary<string, List<string>> dicSummaryName = new Dictionary<string, List<string>>();
            
            // These are the polygon vertices used to filter rows by location. The list stays empty
            // when no area is given.
            List<Point> coordinateArr = new List<Point>();//绘图区域坐标
            // The area text is cut by position: the first 12 characters are dropped, then
            // everything from the first "]]]" onward.
            if (!string.IsNullOrWhiteSpace(eventArea))
            {
                //"CoordinateArr":[[[105.381311,26.384407],[105.388170,26.406191],[105.391812,26.385087]]]
                eventArea = eventArea.Substring(12);
                eventArea = eventArea.Substring(0, eventArea.IndexOf("]]]"));
                // Pairs are separated by "],[". For example, "1.5,2.5],[3.5,4.5" becomes
                // "1.5,2.5|3.5,4.5".
                eventArea = eventArea.Replace("],[", "|");
                var areaList = eventArea.Split('|');
                foreach (var item in areaList)
                {
                    // Fragments without a comma cannot form a coordinate pair, so they are
                    // skipped.
                    if (!item.Contains(","))
                        continue;
                    // The first number of each pair becomes X and the second becomes Y, the same
                    // order used for each row's 爆管位置.
                    coordinateArr.Add(new Point(Convert.ToDouble(item.Split(',')[0]), Convert.ToDouble(item.Split(',')[1])));
                }
            }
            // When an area is given, rows outside it are skipped before any per-row lookups run.
            for (int rowIndex = 0; rowIndex < dtLog.Rows.Count; rowIndex++)
            {
                DataRow row = dtLog.Rows[rowIndex];

                //绘图区域筛选数据
                if (!string.IsNullOrWhiteSpace(eventArea))
                {
                    double jd = 0;
                    double wd = 0;

                    // 爆管位置 is read as "X,Y" text. The builder selects this column only in its 维修工程
                    // branch.
                    string pt = DBTool.ToString(row["爆管位置"]);

                    jd = Convert.ToDouble(pt.Split(',')[0]);
                    wd = Convert.ToDouble(pt.Split(',')[1]);

                    // Points on the polygon boundary count as outside and are dropped as well.
                    if (!IsPolygonContainPoint(new Point(jd, wd),coordinateArr))
                    {
                        continue;
                    }
                }

                //创建每个工单反映基本信息的数据模型
                CaseItemSY item = new CaseItemSY();
                item.CaseNo = DBTool.ToString(row["工单编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);
                // Unlike the paging variant, 是否结束 is turned into a label here: "1" becomes 正常结束,
                // "2" becomes 回退结束, and any other value, including empty, becomes 进行中.
                item.IsOver = DBTool.ToString(row["是否结束"]);

                //2018-06-20作修改
                if (item.IsOver == "1")
                    item.IsOver = "正常结束";
                else if (item.IsOver == "2")
                    item.IsOver = "回退结束";
                else
                    item.IsOver = "进行中";

                item.EventState = DBTool.ToString(row["事件状态"]);
                item.Station = DBTool.ToString(row["处理站点"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                // XY holds 爆管位置 here, not 坐标位置, so the returned coordinate is the same one used by
                // the area filter.
                item.XY = DBTool.ToString(row["爆管位置"]);

                item.StepID = DBTool.ToString(row["ID0"]);
                item.FlowName = DBTool.ToString(row["流程名称"]);
                item.FlowID = DBTool.ToString(row["流程ID"]);
                item.ActiveID = DBTool.ToString(row["活动ID"]);

                if (!string.IsNullOrWhiteSpace(userId))
                {
                    item.IsFav = DBTool.ToInt(row["关注"]);
                }

                //目前通过节点配置表的节点名称去查询节点的配置信息。//然而缺失的id信息将会导致workflow中处理不了
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(row["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(row["承办人"]);
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);
                item.BusinessType = DBTool.ToString(row["业务类型"]);
                item.caseState = DBTool.ToString(row["工单当前状态"]);
                // This requires the exact flow name 维修工程, matching the builder branch that adds
                // these joined columns.
                if (flowName == "维修工程")
                {
                    item.repairTime = DBTool.ToString(row["完工时间"]);
                    item.repairPlace = DBTool.ToString(row["漏水位置"]);
                    item.material = DBTool.ToString(row["管材"]);
                    item.caliber = DBTool.ToString(row["管径"]);
                    item.inspectionMode = DBTool.ToString(row["检漏方式"]);
                    item.leakageMode = DBTool.ToString(row["漏水方式"]);
                    item.position = DBTool.ToString(row["漏水部位"]);
                    item.leakageReason = DBTool.ToString(row["漏水原因"]);
                    item.repairman = DBTool.ToString(row["name"]);
                    item.Situation = DBTool.ToString(row["复核情况说明"]);
                }

                //获取事件摘要和分摘要拼接
                List<string> typeconfig = new List<string>();
                // Summary names are cached by event name, the same way as in the paging variant.
                if (!dicSummaryName.ContainsKey(item.EventName))
                {
                    typeconfig = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName);
                    dicSummaryName.Add(item.EventName, typeconfig);
                }
                else
                {
                    typeconfig = dicSummaryName[item.EventName];
                }
                // Entry i of the configured names pairs with column 摘要i from the builder.
                string[] summaryFiledArr = typeconfig[0].Split(',');
                for (int colIndex = 0; colIndex < summaryFiledArr.Length; colIndex++)
                {
                    string summaryValue = dtLog.Rows[rowIndex]["摘要" + colIndex.ToString()].ToString();
                    //为空，则不拼接字段和字段值
                    if (string.IsNullOrWhiteSpace(summaryValue))
                    {
                        continue;
                    }
                    item.Summary += dtLog.Rows[rowIndex]["摘要" + colIndex.ToString()].ToString() + " — ";

                    item.SummaryDetail += summaryFiledArr[colIndex] + "：" +
                                          dtLog.Rows[rowIndex]["摘要" + colIndex.ToString()].ToString() + "&emsp;";
                }
                // The trailing "&emsp;" is cut from the detail only when it is the last six
                // characters of the trimmed text.
                int lastindex = item.SummaryDetail.Trim().LastIndexOf('&');
                if (lastindex >= 0)
                {
                    if (item.SummaryDetail.Trim().Substring(lastindex).Length == 6)
                        item.SummaryDetail = item.SummaryDetail.Remove(lastindex).Trim();
                }
                // The trailing "—" is cut when it is the last character of the trimmed summary.
                lastindex = item.Summary.Trim().LastIndexOf('—');
                if (lastindex >= 0)
                {
                    if (item.Summary.Trim().Substring(lastindex).Length == 1)
                        item.Summary = item.Summary.Remove(lastindex).Trim();
                }

                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);

                // An overtime lookup runs for each row that passed the area filter.
                var overttimeinfo = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                item.IsOverTime = overttimeinfo[0];
                item.OverTimeInfo = overttimeinfo[1];

                item.delayInfo = delayModel.Where(d => d.caseNo == item.CaseNo).ToList();
                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";

                // A read-time query runs for each kept row, with no user filter.
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName);//添加节点阅读时间

                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);

                //将每个工单的基本信息添加到返回的结果中
                ret.Add(item);
            }

            // The count is taken after area filtering, so it counts the returned items, not all
            // rows the SQL matched.
            totalNum = ret.Count;

            return ret;
        }
        /// <summary>
        /// 获取工单查询主表Sql语句(针对爆管抢修工程)
        /// </summary>
        /// <param name="sysType"></param>
        /// <param name="eventType"></param>
        /// <param name="businessType"></param>
        /// <param name="operType"></param>
        /// <param name="station"></param>
        /// <param name="eventState"></param>
        /// <param name="eventInfo"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="flowName"></param>
        /// <param name="flowNodeName"></param>
        /// <param name="caseState"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static string GetRepairCaseOverviewBoxSqlV2(string sysType = "业务系统", string eventType = "", string businessType = "",
            string operType = "", string station = "", string eventState = "", string eventInfo = "",
string dateFrom = "", string dateTo = "", string flowName = "", string flowNodeName = "", string caseState = "", string userId = "",
string reporDateFrom = "", string reporDateTo = "",
string inspectMode = "", string position = "", string caliber = "", string material = "", string leakMode = "", string leakPosition = "",
string Reason = "", string sortFields = "", string direction = "")
        {
            // The local error text is used only for the configuration and column checks and is not
            // returned.
            string errMsg = "";
            //查询工单事件的配置表，生成UNION ALL 语句
            //只查询须备注爆管位置的工单
            string sql = @"select * from 工单事件配置表 where 1=1";

            //按照业务类型筛选工单
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }

            //按照事件类型筛选工单
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                sql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                //查询列表工单的来源
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);//emp工程管理
                        break;
                    default:
                        sql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", SqlText(sysType));
                        break;
                }
            }

            // The configuration read and the UNION ALL build below follow the same steps as
            // GetCaseOverviewBoxSqlV2.
            DataTable dtConfigTable = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (dtConfigTable == null || dtConfigTable.Rows.Count == 0)
            {
                return "";
            }
            //计算摘要的最大长度
            int maxSummaryCount = 0;
            foreach (DataRow row in dtConfigTable.Rows)
            {
                // Every branch gets as many 摘要 slots as the widest 摘要字段 list, and an empty list
                // counts as 1.
                int tempCount = row["摘要字段"].ToString().Split(',').Length;
                maxSummaryCount = Math.Max(tempCount, maxSummaryCount);
            }
            sql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            List<string> lackColumnTableName = new List<string>();//记录缺少"是否删除"字段的数据表
            for (int i = 0; i < dtConfigTable.Rows.Count; i++)
            {
                DataRow row = dtConfigTable.Rows[i];
                //摘要技术字段、根据技术字段从表字段字段控制表查询页面控制字段
                string[] colSummary = row["摘要字段"].ToString().Split(',');
                string sqlCol = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", row["事件主表"].ToString());
                if (colSummary.Length != 0)
                {
                    sqlCol += string.Format(" and 字段名 in ({0})", string.Join(",", colSummary.Select(a => string.Format("'{0}'", a))));
                }
                DataTable dtCol = DatabaseHelper.Instance.ExecuteDataTable(sqlCol);

                for (int j = 0; j < maxSummaryCount; j++)
                {
                    bool flag = false;

                    //当原来的摘要字段不足预留摘要字段0,1,2
                    if (colSummary.Length <= j || colSummary[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                        continue;
                    }

                    for (int k = 0; k < dtCol.Rows.Count; k++)
                    {
                        //当配置表智障了摘要字段时，else塞入''as摘要
                        if (dtCol.Rows[k]["字段名"].ToString().Equals(colSummary[j]))
                        {
                            // Date columns are converted with style 20, and all other columns as
                            // plain varchar.
                            if (dtCol.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || dtCol.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                sql += ", convert(varchar(500)," + colSummary[j] + ",20) as 摘要" + j;
                            else
                                sql += ", convert(varchar(500)," + colSummary[j] + ") as 摘要" + j;
                            flag = true;
                            break;
                        }
                    }

                    if (!flag)
                    {
                        sql += ",'' as 摘要" + j;
                    }
                }
                //判断数据库是否存在“是否删除”字段，没有就添加“是否删除”字段，默认值为0
                if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", ref errMsg))
                {
                    lackColumnTableName.Add(row["事件主表"].ToString());
                }
                sql += " from " + row["事件主表"].ToString() + " where 事件名称 = '" + row["事件名称"].ToString() + "'";
                // Breaking on the last configuration row avoids a trailing "union all".
                if (i + 1 >= dtConfigTable.Rows.Count)
                {
                    break;
                }
                sql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }
            //添加“是否删除”字段，默认值为0
            if (lackColumnTableName.Count > 0)
            {
                // As in the other builder, an int 是否删除 column is added to any table that lacks it
                // before the query is returned.
                bool flag = DatabaseHelper.Instance.InsertColumn(lackColumnTableName.ToArray(),
                    new string[] { "是否删除" }, new string[] { "int" }, ref errMsg);
            }

            //拼接完整sql(合并工单进展表、最近历史工单表、工单的流程&节点信息表以及配置表)
            sql = string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,caseJoin.更新状态 as 工单当前状态,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            inner hash join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join  
            (SELECT
	        *
            FROM
            (SELECT
				*, Row_Number () OVER (
					partition BY landEx.案件编号
					ORDER BY
						landEx.ID0 DESC
				) AS b
			FROM  LANDFLOWGLOB landEx where (已办事件 IS NOT NULL and 历史标志 = 1) or (已办事件 IS NULL and 历史标志 = 0 )
             or (历史标志=16 and 已办事件 is NULL) 
             --or (历史标志=1 and 已办事件 is NULL)
			) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", sql);

            //增加当前案件是否被某用户查件的状态
            if (string.IsNullOrWhiteSpace(userId))
            {
                sql = string.Format(@"select mainTable.* from ({0}) mainTable ", sql);
            }
            else
            {
                // 关注 is added only when a user is given, so the caller reads it under the same
                // condition.
                sql = string.Format(@"select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", sql, SqlText(userId));
            }

            //查询工单管理界面的概览
            sql += " where 1=1 ";

            //按照事件处理站点筛选工单
            if (!string.IsNullOrWhiteSpace(station))
            {
                string[] arry_station = station.Split(',');

                List<string> list_str = new List<string>();

                for (int i = 0; i < arry_station.Length; i++)
                {
                    list_str.Add(" 处理站点 like '%" + SqlText(arry_station[i]) + "%' ");
                }
                // Each station is OR-ed as a substring match inside parentheses.
                sql += " and (" + string.Join("or", list_str) + ")";
            }

            //按照事件状态筛选工单
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }


            //事件或工单的零散信息 有 【事件编号、工单编号、上报人名称、上报人部门、流程名称、节点名称、摘要*（除去隐藏的摘要字段）】
            //【还无承办人、流程状态...】无这些遗漏
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = SqlText(eventInfo.Trim());
                sql += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);
                string sqlOr = "";
                for (int i = 0; i < maxSummaryCount; i++)
                    sqlOr += string.Format(" or 摘要" + i + " like '%{0}%'", eventInfo);
                sql += sqlOr + ")";
            }

            //按照承办时间筛选工单
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dt1 = DateTime.Now;
                DateTime.TryParse(dateFrom, out dt1);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");

                var dt2 = ToolMethod.GetRightDateTo(dateTo);
                sql += string.Format(" and 承办时间 >= '{0}' and 承办时间 <= '{1}'", dt1.ToString(), dt2.ToString());
            }
            //按照上报时间筛选工单
            if (!string.IsNullOrEmpty(reporDateFrom) && !string.IsNullOrEmpty(reporDateTo))
            {
                DateTime dt1 = DateTime.Now;
                DateTime.TryParse(reporDateFrom, out dt1);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");

                var dt2 = ToolMethod.GetRightDateTo(reporDateTo);
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", dt1.ToString(), dt2.ToString());
            }

            //按照节点操作方向筛选工单
            if (!string.IsNullOrWhiteSpace(operType))
            {
                sql += string.Format(" and 操作类型='{0}'", SqlText(operType));
            }

            //按照流程的名称筛选工单
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += string.Format(" and 流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }

            //按照流程中当前的节点名称
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql += string.Format(" and 节点名称 in ({0})", string.Join(",", flowNodeName.Split(',').Select(a => string.Format("'{0}'", SqlText(a)))));
            }

            //按照工单（流程）是否结束
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                // Only integer items of caseState are kept in the 是否结束 list.
                sql += string.Format(" and 是否结束 in ({0})", SqlIntList(caseState));
            }
            sql += " and (是否删除 is null or 是否删除 <> 1)";

            //水务维修工单,数据库中表字符进行筛选
            if (flowName == "维修工程")
            {
                // This is the same repair wrapper as the other builder, but it also selects
                // t1.爆管位置, which the caller needs for XY and for the area filter.
                sql = @"select t.*,t1.完工时间,t1.漏水位置,t1.管径,t1.管材,t1.检漏方式,t1.漏水方式,t1.漏水部位,t1.漏水原因,t1.复核情况说明,t1.爆管位置,t7.name from (" + sql + @") t left join 爆管抢修工程工单表 t1 on t.工单编号 = t1.工单编号 
                            left join (select 案件编号,stuff((select ','+名称 from (select t2.案件编号,t5.名称 from LANDFLOWGLOB t2 
                            left join FLOWCTRLTBL t3 on t2.流程ID = t3.流程ID left join FLOWNODE t4 on t2.活动ID = t4.活动ID 
                            left join FLOW_USERS t5 on t2.承办人ID = t5.用户ID where t3.流程名称 = '维修工程' and t4.节点名称 = '现场作业') as t7 
                            where t6.案件编号=案件编号 for xml path('')),1,1,'') as name from (select t2.案件编号,t5.名称 from LANDFLOWGLOB t2 
                            left join FLOWCTRLTBL t3 on t2.流程ID = t3.流程ID left join FLOWNODE t4 on t2.活动ID = t4.活动ID 
                            left join FLOW_USERS t5 on t2.承办人ID = t5.用户ID where t3.流程名称 = '维修工程' and t4.节点名称 = '现场作业') as t6 group by 案件编号) as t7 on t.工单编号 = t7.案件编号 where 1=1 ";

                if (!string.IsNullOrWhiteSpace(inspectMode))
                {
                    sql += " and t1.检漏方式 = '" + SqlText(inspectMode) + "'";
                }

                if (!string.IsNullOrWhiteSpace(position))
                {
                    sql += " and t1.漏水位置 = '" + SqlText(position) + "'";
                }

                if (!string.IsNullOrWhiteSpace(caliber))
                {
                    sql += " and t1.管径 = '" + SqlText(caliber) + "'";
                }

                if (!string.IsNullOrWhiteSpace(material))
                {
                    sql += " and t1.管材 = '" + SqlText(material) + "'";
                }

                if (!string.IsNullOrWhiteSpace(leakMode))
                {
                    sql += " and t1.漏水方式 = '" + SqlText(leakMode) + "'";
                }

                if (!string.IsNullOrWhiteSpace(leakPosition))
                {
                    sql += " and t1.漏水部位 = '" + SqlText(leakPosition) + "'";
                }

                if (!string.IsNullOrWhiteSpace(Reason))
                {
                    sql += " and t1.漏水原因 = '" + SqlText(Reason) + "'";
                }

                // Cases without a recorded 爆管位置 are excluded, so each returned row has a
                // coordinate string to parse.
                sql += " and t1.爆管位置 is not null and t1.爆管位置 <> ''";
            }
            //添加排序条件
            sortFields = SqlOrderList(sortFields);
            // Sorting is applied only when at least one item survives SqlOrderList. Otherwise the
            // row order is left to SQL Server.
            if (!string.IsNullOrWhiteSpace(sortFields))
            {
                // direction is compared without regard to case, so "DESC" sorts descending and any
                // other value sorts ascending. An asc or desc already inside sortFields is kept
                // before this suffix.
                sql += " order by " + sortFields + " " + (string.Equals(direction, "desc", StringComparison.OrdinalIgnoreCase) ? "desc" : "asc");
            }

            return sql;
        }

        /// <summary>
        /// 判断点是否在多边形
        /// </summary>
        /// <param name="point">检测点</param>
        /// <param name="polygon">多边形的顶点，按顺时针</param>
        /// <returns>点point是否在多边形polygon内，若点在边上，返回false</returns>
        public static bool IsPolygonContainPoint(Point point, List<Point> polygon)
        {
            // This counts how many polygon edges a ray from the point toward larger X crosses. An
            // odd count means the point is inside.
            int nCross = 0;
            for (int i = 0; i < polygon.Count; i++)
            {
                Point p1 = polygon[i];
                // The modulo closes the ring by joining the last vertex back to the first. With an
                // empty list the loop does not run and the result is false.
                Point p2 = polygon[(i + 1) % polygon.Count];
                // 求解 y=p.y 与 p1p2 的交点
                if (p1.Y == p2.Y) // p1p2 与 y=p0.y平行
                    continue;
                // Each edge covers a half-open Y range, from its lower Y inclusive to its upper Y
                // exclusive. A vertex at the ray's height is therefore counted for only one of its
                // two edges.
                if (point.Y < Math.Min(p1.Y, p2.Y)) // 交点在p1p2延长线上
                    continue;
                if (point.Y >= Math.Max(p1.Y, p2.Y)) // 交点在p1p2延长线上
                    continue;
                // 求交点的 X 坐标
                double x = (double)(point.Y - p1.Y) * (double)(p2.X - p1.X) / (double)(p2.Y - p1.Y) + p1.X;
                // Only crossings to the right of the point are counted. For square
                // (0,0),(0,2),(2,2),(2,0) and point (1,1), only the edge at x=2 counts, so the
                // count is 1 and the point is inside.
                if (x > point.X)
                    nCross++; // 只统计单边交点
            }
            //判断射线经过了多少条边的交点
            //射线经过的线如果与点的纬度发生了交点，且交点在点的左边，就增加count
            //如果count 为单数，则点在多边形内，否则点在多边形外
            return (nCross % 2 == 1);
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Single quotes are doubled so the value stays inside a quoted SQL literal: O'Neil
            // becomes O''Neil. Null is returned unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 只保留逗号分隔列表中的字段名排序项
        /// </summary>
        private static string SqlOrderList(string value)
        {
            // Null passes through, and callers treat null the same as blank, meaning no sorting.
            if (value == null)
                return null;
            // Items are trimmed and kept only when they are word characters, dots or brackets,
            // optionally followed by asc or desc. "上报时间 desc, x;drop" becomes "上报时间 desc", because
            // \w also matches CJK letters.
            return string.Join(",", value.Split(',').Select(a => a.Trim()).Where(a =>
                Regex.IsMatch(a, @"\A[\w\.\[\]]+(\s+(asc|desc))?\z", RegexOptions.IgnoreCase)));
        }

        /// <summary>
        /// 只保留逗号分隔列表中的整数项
        /// </summary>
        private static string SqlIntList(string value)
        {
            // Items are trimmed and kept only when they parse as int. "1, 2 ,a" becomes "1,2", and
            // a list with no integers gives an empty string.
            return string.Join(",", value.Split(',').Select(a => a.Trim()).Where(a =>
            {
                int n;
                return int.TryParse(a, out n);
            }));
        }
    }
}
