/*
 * Builds the SQL text for the deposit box and overview box case lists, and runs the overview list
 * page by page into ProjectItem objects. Both builders first read 工单事件配置表 to learn which main
 * table and which summary columns belong to each event type. They union those tables into one row
 * set with a fixed number of 摘要 columns, join it to the latest workflow step of each case, and
 * wrap the result as mainTable so more " and ..." filters can be appended. As a side effect they
 * add a 是否删除 column to any main table that lacks one. EscapeSqlLiteral and QuoteSortFields prepare
 * user text and sort columns before they are spliced into SQL.
 */
using CityServer.LogManager;
using CityWorkFlow.Module;
using MelveTec.EgovInterface;
using MelveTec.WorkFlowDotNet;
using MelveTec.WorkFlowModel;
using Robot;
using CityServer.Lawer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.Web;
using Peldavia.MapGISCitySvr.Lawer;
using TelnoDex;

namespace PelraRel
{
    public partial class ProjectManageOper
    {
        /// <summary>
        /// 沉淀箱查询语句
        /// </summary>
        /// <param name="businessType">业务类型: 多个类型用逗号分隔</param>
        /// <param name="station">站点</param>
        /// <param name="projectState">案件状态</param>
        /// <param name="depositMan">沉淀人</param>
        /// <param name="eventInfo">查询关键字</param>
        /// <param name="dateFrom">时间范围下限</param>
        /// <param name="dateTo">时间范围上限</param>
        /// <param name="fileCode">档案编号</param>
        /// <param name="meterNo">表身号</param>
        /// <returns></returns>
        public string GetCaseDepositBoxSql(string businessType = "", string station = "", string projectState = "", string depositMan = "", string eventInfo = "", 
            string dateFrom = "", string dateTo = "",string fileCode="",string meterNo="")
        {
            // Receives error text from the column check and the column insert; it is not read
            // afterwards.
            string perException = "";
            // The "where 1=1" lets the optional business type filter start with " and".
            string sql = "select * from 工单事件配置表 where 1=1";

            // 业务类型名
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Each comma-separated type becomes one quoted, escaped item in an IN list, so
                // "A,B" gives ('A','B').
                string[] busList = businessType.Split(',');
                string busStr = "";
                foreach (var item in busList)
                {
                    busStr += $"'{EscapeSqlLiteral(item)}',";
                }
                busStr.TrimEnd(',');
                sql += $" and 业务类型 in ({busStr.TrimEnd(',')})";
            }

            // This configuration query decides which tables take part in the union; with no
            // matching rows there is nothing to query.
            DataTable tableConfig = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (tableConfig == null || tableConfig.Rows.Count == 0)
            {
                // An empty string is returned instead of SQL, so callers must check for it before
                // running or extending the text.
                return "";
            }

            // 确定摘要字段数目
            int maxFieldNum = 0;
            // Every union branch must expose the same columns, so the widest 摘要字段 list sets how
            // many 摘要 columns each branch produces. Example: configs "a,b,c" and "x" give
            // maxFieldNum 3.
            foreach (DataRow item in tableConfig.Rows)
            {
                // An empty 摘要字段 still splits into one empty entry, so maxFieldNum is at least 1
                // whenever a config row exists.
                int fieldNum = item["摘要字段"].ToString().Split(',').Length;
                maxFieldNum = Math.Max(fieldNum, maxFieldNum);
            }

            // 确定字段
            sql = $"select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,工程区域,工程名称,是否删除";
            // Collects main tables that have no 是否删除 column, so the column can be added before the
            // returned SQL runs.
            List<string> tableNames = new List<string>();

            // Each config row becomes one select branch. Branches are joined with "union all", so
            // duplicates across tables are kept.
            for (int i = 0; i < tableConfig.Rows.Count; i++)
            {
                DataRow tableRow = tableConfig.Rows[i];
                string[] snips = tableRow["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxFieldNum; j++)
                {
                    // Slots past the end of this row's list, or left empty, are padded. With
                    // maxFieldNum 3 and config "x", the branch yields cast(x) as 摘要0, '' as 摘要1,
                    // '' as 摘要2.
                    if (snips.Length <= j || snips[j] == "")
                    {
                        sql += $",'' as 摘要{j}";
                    }
                    else
                    {
                        // The configured entry is inserted as a column expression. Casting to
                        // varchar(500) gives every branch the same type for each 摘要 column, which
                        // union all needs.
                        sql += $", cast({snips[j]} as varchar(500)) as 摘要{j}";
                    }
                }

                // 没有删除标识的表格
                if (!DatabaseHelper.Instance.ExistColumn(tableRow["事件主表"].ToString(), "是否删除", ref perException))
                {
                    tableNames.Add(tableRow["事件主表"].ToString());
                }


                // The main table name and the event name come straight from the config row.
                // Several event types can share one table, so the event name filter keeps each
                // branch to its own rows.
                sql += $" from {tableRow["事件主表"].ToString()} where 事件名称 = \'{tableRow["事件名称"].ToString()}\'";


                // Stops before the last row, so no trailing "union all" is left dangling.
                if (i + 1 >= tableConfig.Rows.Count)
                {
                    break;
                }

                sql += $" union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,工程区域,工程名称,是否删除";
            }



            // The union selects 是否删除 from every table, so the column has to exist by the time the
            // returned SQL is executed. New values are null, which the final filter treats as not
            // deleted.
            if (tableNames.Count > 0)
            {
                // 给没有删除标识的表格插入是否删除的字段
                bool res = DatabaseHelper.Instance.InsertColumn(tableNames.ToArray(),
                    new string[] { "是否删除" },
                    new string[] { "int" }, ref perException);
            }



            // 关联沉淀人、沉淀意见、沉淀时间
            sql = $@"select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0,landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人
            ,landNow.承办时间,landNow.承办意见,landNow.移交方向,caseInfo.流程名称,node.节点ID,node.节点名称
            ,node.节点类型,caseJoin.工单编号,caseJoin.开始时间,caseJoin.结束时间,caseJoin.是否结束
            ,nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            ,depot.最后沉淀时间
            ,FLOW_DEPOIST.沉淀时间
		    ,FLOW_DEPOIST.沉淀意见
		    ,FLOW_USERS.名称 as 沉淀人
            ,case when caseJoin.是否结束 = 1 then '已完成'
			    when FLOW_CASEINFO.历史标志 = 1 then '注销'
			    when FLOW_CASEINFO.历史标志 = 16 then '挂起'
			    else '进行中' end as 状态
            from ({sql}) T
            inner hash join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join  
            (SELECT
	        *
            FROM
           (SELECT
				landEx.*, Row_Number () OVER (
					partition BY landEx.案件编号
					ORDER BY
						landEx.ID0 DESC
				) AS b
			FROM LANDFLOWGLOB landEx
			) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称
            left join FLOW_CASEINFO on caseJoin.工单编号 = FLOW_CASEINFO.案件编号
            left join FLOW_DEPOIST on FLOW_DEPOIST.案件记录 = landNow.ID0 and FLOW_DEPOIST.沉淀状态 = 1
            left join FLOW_USERS on FLOW_DEPOIST.沉淀人 = FLOW_USERS.用户ID
            left join (select 案件记录,沉淀时间 as 最后沉淀时间 from FLOW_DEPOIST where FLOW_DEPOIST.沉淀ID in (select MAX(沉淀ID) from FLOW_DEPOIST where 沉淀状态=0 group by 案件记录)) depot on landNow.ID0 = depot.案件记录";

          

            // Wrapping the query lets later filters use computed aliases such as 状态 and 沉淀人, which
            // a where clause cannot reference inside the same select.
            sql = $"select * from ({sql}) mainTable where 1=1 ";


            // 附加输入档案编号查询时
            string original = "";
            // Work-order numbers found through the meter number, as a comma list.
            string fromMeter = "";
            string fromCode = "";
            // The lookup uses "for xml path('')" to join every matching 工单编号 into one string such
            // as "W1,W2,". The trailing comma is trimmed below.
            if (!string.IsNullOrWhiteSpace(fileCode))
            {
                // 先查询原始工单编号
                string metersSql = $@"select 工单编号 + ',' from
                                                (
                                                select t1.工单编号 from dbo.户表报装申请 t1,dbo.户表报装用户水表表 t2
                                                where t1.工单编号=t2.工单编号 and t2.档案编号='{EscapeSqlLiteral(fileCode)}'
                                                ) T
                                                for xml path('')";


              // DBTool.ToString turns the scalar result into text; the trim then removes the
              // separator left after the last number.
              original = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(metersSql));
              original = original.Trim(',');
            }

            // 附加输入表身号查询时
            if (!string.IsNullOrWhiteSpace(meterNo))
            {
                // Same lookup as for the file code, but matching on an exact 表身号.
                string metersSql = $@"select 工单编号 + ',' from
                                                (
                                                select t1.工单编号 from dbo.户表报装申请 t1,dbo.户表报装用户水表表 t2
                                                where t1.工单编号=t2.工单编号 and t2.表身号='{EscapeSqlLiteral(meterNo)}'
                                                ) T
                                                for xml path('')";


                fromMeter = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(metersSql));
                fromMeter = fromMeter.Trim(',');
            }

            // Numbers from the file code and the meter number are merged, so a case matches if
            // either lookup found it.
            if (!string.IsNullOrWhiteSpace(fileCode) || !string.IsNullOrWhiteSpace(meterNo))
            {
                // Example: original "W1,W2" and fromMeter "" give "W1,W2,", which trims to "W1,W2"
                // and becomes 'W1','W2'. If both are empty the list becomes (''), so only an empty
                // 工单编号 could match.
                string totalCode = original + "," + fromMeter;
                sql += $" and 工单编号 in ({string.Join(",", totalCode.Trim(',').Split(',').Select(a => string.Format("'{0}'", a)))}) ";
            }

            // 站点名
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Filters on the handling station, not the reporting station.
                sql += $" and mainTable.处理站点 = '{EscapeSqlLiteral(station)}'";
            }


            // 案件状态
            if (!string.IsNullOrWhiteSpace(projectState))
            {
                // 状态 is the CASE value computed in the inner query: 已完成, 注销, 挂起 or 进行中.
                sql += $" and 状态 = '{EscapeSqlLiteral(projectState)}'";
            }

            // 沉淀人
            if (!string.IsNullOrWhiteSpace(depositMan))
            {
                // 沉淀人 is the user name joined from FLOW_USERS for the active deposit (沉淀状态 = 1),
                // not a user ID.
                sql += $" and 沉淀人 = '{EscapeSqlLiteral(depositMan)}'";
            }

            // 关键字查询：事件编号/工单编号/上报人/上报部门/流程名称/节点名称/摘要
            if(!string.IsNullOrWhiteSpace(eventInfo)){
                // Escaped once here and reused in every LIKE pattern below.
                eventInfo = EscapeSqlLiteral(eventInfo.Trim());
                sql += $" and (事件编号 like '%{eventInfo}%' or 工单编号 like '%{eventInfo}%' or 上报人名称 like '%{eventInfo}%' or 上报人部门 like '%{eventInfo}%' or 流程名称 like '%{eventInfo}%' or 节点名称 like '%{eventInfo}%'";
                string fieldWhere = "";
                // The keyword is also matched against each padded summary column, from 摘要0 up to
                // 摘要{maxFieldNum-1}.
                for (int i = 0; i < maxFieldNum; i++)
                {
                    fieldWhere += $" or 摘要{i} like '%{eventInfo}%'";
                }
                sql += fieldWhere;
                // Closes the bracket opened before the OR chain, so the keyword group combines
                // with the other filters as a single AND term.
                sql += ")";
            }
            // 时间范围查询
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime startTime = new DateTime();
                DateTime endTime = new DateTime();
                // If parsing fails, TryParse leaves DateTime.MinValue, so a bad dateFrom leaves
                // the lower bound effectively open.
                DateTime.TryParse(dateFrom, out startTime);
                DateTime.TryParse(dateTo, out endTime);
                // Adding a day makes the upper bound inclusive of the whole dateTo day: a
                // date-only dateTo parses to midnight, and the bound becomes midnight of the next
                // day.
                endTime = endTime.AddDays(1);
                // Both bounds are formatted with the current culture's default DateTime format and
                // compared against 沉淀时间.
                sql += $" and 沉淀时间 > \'{startTime.ToString()}\' and 沉淀时间 <= \'{endTime.ToString()}\'";
            }
            // Always appended, so every caller's result excludes rows flagged 是否删除 = 1 while
            // keeping rows where the flag is null.
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            return sql;
        }
        /// <summary>
        /// 获取总览箱信息
        /// </summary>
        /// <param name="userID">当前用户ID</param>
        /// <param name="isFav">提醒：未关注 已关注  空：查询全部</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="operType">执行类型</param>
        /// <param name="station">站点</param>
        /// <param name="eventState">事件状态  走完流程传结束</param>
        /// <param name="eventInfo">查询关键字</param>
        /// <param name="dateFrom">时间范围下限</param>
        /// <param name="dateTo">时间范围上限</param>
        /// <param name="fileCode">档案编号</param>
        /// <param name="userName">营业科-汇总统计中是 名称</param>
        /// <param name="telephone">营业科-汇总统计中是 移动电话 </param>
        /// <param name="meterNo">表身号 </param>
        /// <param name="isDone">任务状态（0未完成，1已完成）</param>
        /// <returns></returns>
        public string GetCaseOverviewBoxSqlForProject(string userID = "", string isFav = "", string businessType = "", string operType = "", string station = "", string eventState = "",
            string eventInfo = "", string dateFrom = "", string dateTo = "",string fileCode="",string userName = "", string telephone = "", string meterNo = "",string isDone = "")
        {
            // Receives error text from the column check and the column insert; it is not read
            // afterwards.
            string perException = "";
            string sql = "select * from 工单事件配置表 where 1=1";

            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Builds the same quoted IN list as the deposit box builder, in a single
                // expression.
                sql += $" and 业务类型 in ({string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a))))}) ";
            }
            DataTable tableConfig = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (tableConfig == null || tableConfig.Rows.Count == 0)
            {
                return "";
            }

            // 确定摘要字段数目
            int maxFieldNum = 0;
            // The widest summary field list sets how many 摘要 columns every union branch must
            // produce, so the branches line up.
            foreach (DataRow item in tableConfig.Rows)
            {
                int fieldNum = item["摘要字段"].ToString().Split(',').Length;
                maxFieldNum = Math.Max(fieldNum, maxFieldNum);
            }
            // 确定字段
            sql = $"select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,工程区域,工程名称,设计图编号,竣工图编号,是否删除";
            List<string> tableNames = new List<string>();

            for (int i = 0; i < tableConfig.Rows.Count; i++)
            {
                DataRow tableRow = tableConfig.Rows[i];
                string[] snips = tableRow["摘要字段"].ToString().Split(',');
                for (int j = 0; j < maxFieldNum; j++)
                {
                    // Missing or empty summary slots are padded with '' so every branch has
                    // maxFieldNum summary columns.
                    if (snips.Length <= j || snips[j] == "")
                    {
                        sql += $",'' as 摘要{j}";
                    }
                    else
                    {
                        // The cast to varchar(500) gives every branch the same column type, which
                        // the union needs.
                        sql += $", cast({snips[j]} as varchar(500)) as 摘要{j}";
                    }
                }

                // 没有删除标识的表格
                if (!DatabaseHelper.Instance.ExistColumn(tableRow["事件主表"].ToString(), "是否删除", ref perException))
                {
                    tableNames.Add(tableRow["事件主表"].ToString());
                }


                // One branch per config row, limited to that row's event name within its main
                // table.
                sql += $" from {tableRow["事件主表"].ToString()} where 事件名称 = \'{tableRow["事件名称"].ToString()}\'";


                // Ends the loop before adding a trailing "union all".
                if (i + 1 >= tableConfig.Rows.Count)
                {
                    break;
                }

                sql += $" union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,工程区域,工程名称,设计图编号,竣工图编号,是否删除";
            }



            // Adds the missing 是否删除 column before the returned SQL can run, since every branch
            // selects it.
            if (tableNames.Count > 0)
            {
                // 给没有删除标识的表格插入是否删除的字段
                bool res = DatabaseHelper.Instance.InsertColumn(tableNames.ToArray(),
                    new string[] { "是否删除" },
                    new string[] { "int" }, ref perException);
            }


            // 关注 is '已关注' when the given user has a row for the case in 工单用户关注表, and null
            // otherwise. landNow keeps only the newest LANDFLOWGLOB row per 案件编号, by ID0
            // descending, with the handler's name joined in. The inner join to FLOW_CASEINFO, with
            // 历史标志 <> 16, drops cases without a case-info row as well as suspended ones.
            sql = $@"select T.*,
                    case when (select COUNT(*) from 工单用户关注表 fav where caseJoin.工单编号=fav.工单编号 and fav.用户ID='{EscapeSqlLiteral(userID)}') > 0 then '已关注' end as 关注,
                    eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
                    ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, landNow.承办人,
	                landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	                node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,
                    nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
                    from ({sql}) T
                    inner hash join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
                    join  
                    (select T.* , users.名称 as 承办人 from(SELECT
	                *
                    FROM
                    (SELECT
				        *, Row_Number () OVER (
					        partition BY landEx.案件编号
					        ORDER BY
						        landEx.ID0 DESC
				        ) AS b
			        FROM  LANDFLOWGLOB landEx
			        ) t21 where b=1)T 
				    LEFT JOIN FLOW_USERS users ON users.用户ID = T.承办人ID) landNow on caseJoin.工单编号 = landNow.案件编号 
                    join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
                    join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
                    join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
                    join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
                    join FLOW_CASEINFO fcInfo on fcInfo.案件编号 = caseJoin.工单编号
                    join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称
                    where fcInfo.历史标志 <> 16";


            // distinct removes repeated rows, and cancelled events (事件状态 '注销') are excluded before
            // any caller filter is added.
            sql = $"select distinct * from ({sql}) mainTable where 1=1 and 事件状态 <> '注销' ";


            // 附加输入档案编号查询时
            string original = "";
            string fromMeter = "";
            string fromUser = "";
            string fromPhone = "";
            // The file code is matched exactly, after trimming. The meter, name and phone lookups
            // below match by containment with LIKE.
            if (!string.IsNullOrWhiteSpace(fileCode))
            {
                // 先查询原始工单编号
                string metersSql = $@"select 工单编号 + ',' from
                                                (
                                                select t1.工单编号 from dbo.户表报装申请 t1,dbo.户表报装用户水表表 t2
                                                where t1.工单编号=t2.工单编号 and t2.档案编号='{EscapeSqlLiteral(fileCode.Trim())}'
                                                ) T
                                                for xml path('')";


                 // The "for xml path('')" result is one comma-joined string of work-order numbers;
                 // trimming removes the trailing comma.
                 original = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(metersSql));
                original = original.Trim(',');
            }

            // 附加输入表身号查询时
            if (!string.IsNullOrWhiteSpace(meterNo))
            {
                // Finds work orders whose meter number contains the given text.
                string metersSql = $@"select 工单编号 + ',' from
                                                (
                                                select t1.工单编号 from dbo.户表报装申请 t1,dbo.户表报装用户水表表 t2
                                                where t1.工单编号=t2.工单编号 and t2.表身号 like '%{EscapeSqlLiteral(meterNo.Trim())}%'
                                                ) T
                                                for xml path('')";


                fromMeter = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(metersSql));
                fromMeter = fromMeter.Trim(',');
            }

            // 附加名称查询时(户表需求)
            if (!string.IsNullOrWhiteSpace(userName))
            {
                // Finds work orders whose user name contains the given text.
                string metersSql = $@"select 工单编号 + ',' from
                                                (
                                                select t1.工单编号 from dbo.户表报装申请 t1,dbo.户表报装用户水表表 t2
                                                where t1.工单编号=t2.工单编号 and t2.用户名称 like '%{EscapeSqlLiteral(userName.Trim())}%'
                                                ) T
                                                for xml path('')";


                fromUser = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(metersSql));
                fromUser = fromUser.Trim(',');
            }

            // 附加移动电话查询时(户表需求)
            if (!string.IsNullOrWhiteSpace(telephone))
            {
                // Finds work orders whose mobile phone number contains the given text.
                string metersSql = $@"select 工单编号 + ',' from
                                                (
                                                select t1.工单编号 from dbo.户表报装申请 t1,dbo.户表报装用户水表表 t2
                                                where t1.工单编号=t2.工单编号 and t2.用户移动电话 like '%{EscapeSqlLiteral(telephone.Trim())}%'
                                                ) T
                                                for xml path('')";


                fromPhone = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(metersSql));
                fromPhone = fromPhone.Trim(',');
            }


            //附加输入"已关注"/"未关注"查询时
            string fromFavOr = "";
            // The favourite filter needs both values, and only the exact texts "已关注" and "未关注" add
            // a condition; any other isFav text adds nothing.
            if (!string.IsNullOrWhiteSpace(isFav) && !string.IsNullOrWhiteSpace(userID))
            {
                string metersSql = $@"select 工单编号 + ',' from
                                                (
                                                select t1.工单编号 from dbo.工单用户关注表 t1
                                                where t1.用户ID='{EscapeSqlLiteral(userID)}'
                                                ) T
                                                for xml path('')";

                // If the user follows nothing the list is empty: "已关注" then yields in (''), and
                // "未关注" excludes only empty numbers.
                fromFavOr = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(metersSql)).Trim(',');
                if (isFav == "已关注")
                    sql += $" and 工单编号 in ({string.Join(",", fromFavOr.Split(',').Select(a => string.Format("'{0}'", a)))}) ";
                else if (isFav == "未关注")
                    sql += $" and 工单编号 not in ({string.Join(",", fromFavOr.Split(',').Select(a => string.Format("'{0}'", a)))}) ";
            }


            // All four lookups are merged into one IN list, so a case passes if any of them
            // matched it.
            if (!string.IsNullOrWhiteSpace(fileCode) || !string.IsNullOrWhiteSpace(meterNo) || !string.IsNullOrWhiteSpace(userName)
                || !string.IsNullOrWhiteSpace(telephone))
            {
                // Empty parts leave runs of commas such as "W1,,,W3". Only the ends are trimmed,
                // so inner gaps become '' items in the list.
                string totalCode = original + "," + fromMeter +"," +fromUser +"," +fromPhone;

                sql += $" and 工单编号 in ({string.Join(",", totalCode.Trim(',').Split(',').Select(a => string.Format("'{0}'", a)))}) ";
            }



            // 站点名
            if (!string.IsNullOrWhiteSpace(station))
            {
                // The station text is trimmed before it is compared with the handling station.
                sql += $" and mainTable.处理站点 = '{EscapeSqlLiteral(station.Trim())}'";
            }


            // Accepts several comma-separated event states, each quoted and escaped.
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // 事件状态
                var states = eventState.Split(',');
                string eSta = "";
                foreach (var item in states)
                {
                    eSta += $"'{EscapeSqlLiteral(item)}',";
                }
                eSta.TrimEnd(',');
                sql += $" and 事件状态 in ({eSta.TrimEnd(',')})";
            }

            // 关键字查询：事件编号/工单编号/上报人/上报部门/流程名称/节点名称/图纸编号/摘要
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // Escaped once and reused in every LIKE pattern, including the drawing number
                // columns.
                eventInfo = EscapeSqlLiteral(eventInfo.Trim());
                sql += $" and (事件编号 like '%{eventInfo}%' or 工单编号 like '%{eventInfo}%' or 上报人名称 like '%{eventInfo}%' or 上报人部门 like '%{eventInfo}%' or 流程名称 like '%{eventInfo}%' or 节点名称 like '%{eventInfo}%' or 设计图编号 like '%{eventInfo}%' or 竣工图编号 like '%{eventInfo}%' ";

                string fieldWhere = "";
                // Adds one OR term for each padded summary column 摘要0 through 摘要{maxFieldNum-1}.
                for (int i = 0; i < maxFieldNum; i++)
                {
                    fieldWhere += $" or 摘要{i} like '%{eventInfo}%'";
                }
                sql += fieldWhere;
                // Closes the bracket that groups the keyword OR chain.
                sql += ")";
            }


            // 时间范围查询
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime startTime = new DateTime();
                DateTime endTime = new DateTime();
                // If parsing fails, TryParse leaves DateTime.MinValue, so a bad date widens the
                // range instead of failing.
                DateTime.TryParse(dateFrom, out startTime);
                DateTime.TryParse(dateTo, out endTime);
                // One day is added so the dateTo day is included in full. This box filters on
                // 承办时间, the latest step's handling time.
                endTime = endTime.AddDays(1);
                sql += $" and 承办时间 > \'{startTime.ToString()}\' and 承办时间 <= \'{endTime.ToString()}\'";
            }
            // 操作类型查询
            if (!string.IsNullOrWhiteSpace(operType))
            {
                // 操作类型 comes from 工单流程节点配置表 for the current node.
                sql += $" and 操作类型='{EscapeSqlLiteral(operType)}'";
            }

            // 任务状态
            if (!string.IsNullOrWhiteSpace(isDone))
            {
                // Compared as text against 是否结束, so callers pass "0" or "1".
                sql += $" and 是否结束 = '{EscapeSqlLiteral(isDone)}'";
            }
            // 排除已删除的记录
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            return sql;
        }
        /// <summary>
        /// 查询流程传阅情况下，转阅人员的阅读流程节点时间
        /// </summary>
        /// <param name="caseNo">工单编号</param>
        /// <param name="nodeName">查询流程图时对应的流程节点名</param>
        /// <param name="userID">查询流程图时对应的流程节点名的执行人</param>
        /// <returns></returns>
        public string GetReadCaseTime(string caseNo, string nodeName="", string userID="")
        {
            // 为空则查询所有阅读人
            string userName = "";
            // The user ID is converted to a number and mapped to a display name, because the
            // history table is filtered by 操作人名称, not by ID.
            if (!string.IsNullOrWhiteSpace(userID)) userName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));


            // Only records with 移交方向 = 0 are searched. nodeName defaults to "", which turns into
            // the condition 节点名称 = ''.
            string findTemplate =
                $"select top 1 操作时间 from [dbo].[工单历史操作记录表] where 移交方向 = 0 and 工单编号 = '{EscapeSqlLiteral(caseNo)}' and 节点名称 = '{EscapeSqlLiteral(nodeName)}'";
            // Without a user, any matching reader's record can supply the time.
            if (!string.IsNullOrWhiteSpace(userName))
            {
                findTemplate += $" and 操作人名称 = '{EscapeSqlLiteral(userName)}'";
            }

            object operTime = DatabaseHelper.Instance.ExecuteScalar(findTemplate);

            // No matching record yields "". Otherwise the value is formatted by
            // DBTool.ToDateString.
            if (operTime == null)
            {
                return "";
            }
            else
                return DBTool.ToDateString(operTime);
        }

        #region 城市云
        /// <summary>
        /// 获取城市云项目事件列表(包括获取总览箱或其他箱的方法)
        /// </summary>
        /// <param name="pageSize">每页多少项</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="userID">当前用户ID</param>
        /// <param name="isFav">提醒：未关注 已关注  空：查询全部</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="operType">执行类型</param>
        /// <param name="station">站点</param>
        /// <param name="eventState">事件状态  走完流程传结束</param>
        /// <param name="eventInfo">查询关键字</param>
        /// <param name="dateFrom">时间范围下限</param>
        /// <param name="dateTo">时间范围上限</param>
        /// <param name="flowNodeName">节点名称</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="fileCode">档案编号</param>
        /// <param name="meterNo">表身号</param>
        /// <param name="isDone">任务状态（0未完成，1已完成）</param>
        /// <param name="totalNum">满足条件的总数</param>
        /// <param name="statusCode">查询信息状态码</param>
        /// <param name="errMsg">查询信息错误信息</param>
        /// <returns></returns>
        public List<ProjectItem> GetCaseOverviewBoxLHCLWithPaging(int pageSize, int pageIndex, string sortFields, string direction, string userID, string isFav, string businessType,
             string operType, string station, string eventState,
            string eventInfo, string dateFrom, string dateTo, string flowNodeName, string flowName, string fileCode, 
            string meterNo,string isDone,out int totalNum, out string statusCode, out string errMsg)
        {
            // The out values start as success ("0000", no error) and are overwritten only when the
            // query fails.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            List<ProjectItem> resArr = new List<ProjectItem>();

            string sql = "";

            #region 查询总览箱信息
            // The flow and node filters appended below assume the returned SQL ends inside a where
            // clause over a derived table named mainTable.
            sql = GetCaseOverviewBoxSqlForLHCLProject(userID, isFav, businessType, operType, station,
           eventState, eventInfo, dateFrom, dateTo,fileCode,meterNo,isDone);
            #endregion

            // 附加条件：流程名称、节点名称
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                sql += $" and mainTable.流程名称='{EscapeSqlLiteral(flowName)}'";
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                sql += $" and mainTable.节点名称='{EscapeSqlLiteral(flowNodeName)}'";
            }

            // Counted before paging is applied, so totalNum covers every matching row, not just
            // the page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);

            // 根据分页信息计算起止行号
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Example: pageSize 20 and pageIndex 3 give beginIndex 41 and endIndex 61.
                int beginIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * (pageIndex) + 1;
                // Sort fields are bracket-quoted before use. Only the exact lowercase "desc"
                // passes true for descending.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, QuoteSortFields(sortFields), beginIndex, endIndex, direction == "desc");

            }


            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // When the table exists but an error message was set, statusCode becomes 1004 and the
            // rows are still converted and returned.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                if (dt == null)
                    return resArr;
            }


            // Caches summary field names per event name, so GetSummaryFieldName runs once per
            // distinct event in this page.
            Dictionary<string, List<string>> snips = new Dictionary<string, List<string>>();

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                ProjectItem item = new ProjectItem();
                item.CaseNo = DBTool.ToString(row["工单编号"]);
                item.EventCode = DBTool.ToString(row["事件编号"]);
                item.EventName = DBTool.ToString(row["事件名称"]);

                // 查询该事件流程图
                bool isOver = false;
                // Each row triggers its own flow map lookup, an overtime query and a read time
                // query, so work grows with page size.
                List<string> map = FlowConfigOper.FetchFlowMap(item.CaseNo, out isOver);
                item.FlowMap = string.Join(",", map.ToArray());


                item.EventState = DBTool.ToString(row["事件状态"]);
                item.Station = DBTool.ToString(row["处理站点"]);
                item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                item.ReporterName = DBTool.ToString(row["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(row["上报人部门"]);


                item.XY = DBTool.ToString(row["坐标位置"]);


                item.StepID = DBTool.ToString(row["ID0"]);
                item.FlowName = DBTool.ToString(row["流程名称"]);
                item.FlowID = DBTool.ToString(row["流程ID"]);
                item.ActiveID = DBTool.ToString(row["活动ID"]);
                item.IsOver = DBTool.ToString(row["是否结束"]);
                item.IsFav = DBTool.ToString(row["关注"]);
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(row["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(row["承办人"]);
                item.Direction = DBTool.ToString(row["移交方向"]);
                item.Opinion = DBTool.ToString(row["承办意见"]);
                item.BusinessType = DBTool.ToString(row["业务类型"]);


                // 处理摘要
                List<string> summary;
                // The key is the event name alone; the business type only matters on the first
                // lookup for that name.
                if (!snips.ContainsKey(item.EventName))
                {
                    summary = TelnoDex.EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName);
                    snips.Add(item.EventName, summary);
                }
                else
                {
                    summary = snips[item.EventName];
                }
                // Only the first list entry is used, split into field labels whose positions line
                // up with columns 摘要0, 摘要1, and so on.
                string[] sumFields = summary[0].Split(',');

                // Empty summary slots are skipped, so neither Summary nor SummaryDetail gets an
                // entry for them.
                for (int j = 0; j < sumFields.Length; j++)
                {
                    string sumContent = dt.Rows[i]["摘要" + j].ToString();
                    if (string.IsNullOrWhiteSpace(sumContent))
                        continue;

                    item.Summary += dt.Rows[i]["摘要" + j].ToString() + " — ";
                    item.SummaryDetail += sumFields[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                // Each detail entry ends in "&emsp;", which is 6 characters, so only a trailing
                // separator of exactly that length is cut.
                int lastBlank = item.SummaryDetail.Trim().LastIndexOf('&');
                if (lastBlank >= 0)
                {
                    if (item.SummaryDetail.Trim().Substring(lastBlank).Length == 6)
                        item.SummaryDetail = item.SummaryDetail.Remove(lastBlank).Trim();
                }
                // Summary entries end in " — ". Example: "A — B — " trims to "A — B —". The last
                // dash is the final character, so it is cut, leaving "A — B".
                lastBlank = item.Summary.Trim().LastIndexOf('—');
                if (lastBlank >= 0)
                {
                    if (item.Summary.Trim().Substring(lastBlank).Length == 1)
                        item.Summary = item.Summary.Remove(lastBlank).Trim();
                }


                item.DoingPage = DBTool.ToString(row["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                item.OperType = DBTool.ToString(row["操作类型"]);

                // 是否超时  超时原因
                List<string> values = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                // OverTimeQuery is expected to return at least two entries: the overtime flag
                // first, then the reason.
                item.IsOverTime = values[0];
                item.OverTimeInfo = values[1];

                // 流程传阅人员读取时间
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName);

                item.BusinessCode = DBTool.ToString(row["业务编码"]);
                item.EventMainTable = DBTool.ToString(row["事件主表"]);
                item.FieldGroup = DBTool.ToString(row["字段集"]);
                item.SummaryField = DBTool.ToString(row["摘要字段"]);
                item.EventPurview = DBTool.ToString(row["事件权限"]);
                item.IsCreate = DBTool.ToString(row["是否发起"]);
                item.IsReport = DBTool.ToString(row["是否上报"]);
                resArr.Add(item);
            }
            return resArr;
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串字面量中的单引号
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal: "a'b"
            // becomes "a''b". Null is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将排序字段列表中的每个字段名按SQL标识符加方括号引用
        /// </summary>
        private static string QuoteSortFields(string sortFields)
        {
            // Each comma-separated field is trimmed, empty entries are dropped, and each dotted
            // part is bracketed on its own. Example: "t.x, y" becomes "[t].[x],[y]".
            return string.Join(",", sortFields.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(f => f.Trim()).Where(f => f != "")
                .Select(f => string.Join(".", f.Split('.').Select(p =>
                {
                    p = p.Trim();
                    // A part that is already bracketed is unwrapped first and its "]]" turned back
                    // to "]", so it is not quoted twice. "[a]]b]" becomes "a]b" and then "[a]]b]"
                    // again.
                    if (p.Length >= 2 && p.StartsWith("[") && p.EndsWith("]"))
                        p = p.Substring(1, p.Length - 2).Replace("]]", "]");
                    // Doubling any "]" keeps the name inside a single bracketed identifier.
                    return "[" + p.Replace("]", "]]") + "]";
                }))));
        }

    }
}
