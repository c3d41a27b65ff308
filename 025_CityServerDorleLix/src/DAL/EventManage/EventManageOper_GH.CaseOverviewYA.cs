/*
 * Builds the SQL text for a case overview list and returns it as a string, but also runs queries
 * along the way and can change table schemas. It first reads the event configuration rows that
 * match the business type, event name and permission filters. For each row it produces one SELECT
 * over that event's main table, and joins all of them with UNION ALL; every branch has the same
 * fixed columns plus digest columns 摘要0…摘要(maxCol-1). The union is wrapped with joins to the flow
 * state, node, user and configuration tables, and with the LANDFLOWGLOB row that has the highest
 * ID0 per 案件编号. Optional filters are appended, and the result is inner-joined to an emergency-case
 * query. GetCaseNewPlan returns the most recently launched plan name for one case.
 */
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;

namespace CityServer.DorleLix.DAL.EventManage
{
    partial class EventManageOper_GH
    {
        /// <summary>
        /// 工单查询语句生成，考虑业务系统，工程管理
        /// </summary>
        /// <param name="sysType">系统类型 如 业务系统,工程管理</param>
        /// <param name="eventType">筛选事件类型</param>
        /// <param name="businessType">筛选业务类型</param>
        /// <param name="operType">筛选事件操作类型，如危化品泄漏，公厕</param>
        /// <param name="station">筛选当前处理站点</param>
        /// <param name="eventState">筛选事件状态</param>
        /// <param name="eventInfo">筛选事件信息片段</param>
        /// <param name="dateFrom">筛选起始日期</param>
        /// <param name="dateTo">筛选截至日期</param>
        /// <param name="flowName">筛选流程名称</param>
        /// <param name="flowNodeName">筛选节点名称</param>
        /// <param name="caseState">筛选工单结束状态</param>
        /// <param name="userId">筛选用户关注的工单</param>
        /// <returns>查询语句</returns>
        public static string GetCaseOverviewBoxYASqlV2(string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "", string station = "", string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string flowName = "", string flowNodeName = "", string caseState = "", string userId = "")
        {
            // Receives messages from ExistColumn and InsertColumn, but nothing reads it
            // afterwards, so failures in those calls do not stop the build.
            string strErrMsg = "";

            //字段检索
            string selectSql = "select * from 工单事件配置表 where 1=1";

            //筛选业务类型
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // A comma-separated argument becomes a quoted IN list with single quotes doubled;
                // "A,B" gives " and 业务类型 in ('A','B') ".
                selectSql += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }
            //筛选事件类事
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                selectSql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }

            // A blank sysType adds no permission filter at all.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        // "业务系统" keeps only rows whose 事件权限 does not contain ",工程管理"; every other
                        // value instead requires ",value" to appear inside 事件权限.
                        selectSql += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        selectSql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        selectSql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType.Replace("'", "''"));
                        break;
                }
            }


            DataTable dtEventConfig = DatabaseHelper.Instance.ExecuteDataTable(selectSql);
            if (dtEventConfig == null || dtEventConfig.Rows.Count == 0)
            {
                // An empty string, not SQL, means no configuration row matched; callers must check
                // for it before executing.
                return "";
            }

            //获取最大的摘要字段数量
            int maxCol = 0;
            foreach (DataRow row in dtEventConfig.Rows)
            {
                // Every UNION ALL branch needs the same column count, so the widest 摘要字段 list sets
                // maxCol and shorter rows are padded; rows "a,b" and "c" give maxCol 2. An empty
                // 摘要字段 still splits into one element, so maxCol is at least 1 once rows exist.
                maxCol = Math.Max(row["摘要字段"].ToString().Split(',').Length, maxCol);
            }


            // These twelve columns lead every branch, so each main table must provide all of them,
            // including 是否删除.
            selectSql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";

            List<string> lstNoDtColumn = new List<string>();
            for (int i = 0; i < dtEventConfig.Rows.Count; i++)
            {
                DataRow configRow = dtEventConfig.Rows[i];

                string[] digestColumn = configRow["摘要字段"].ToString().Split(',');
                //获取对应的每个表的数据类型 
                string strSelSchema = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", configRow["事件主表"].ToString());
                if (digestColumn.Length > 0)
                {
                    // Limits the schema lookup to this row's digest fields.
                    strSelSchema += string.Format(" and 字段名 in ({0})", string.Join(",", digestColumn.Select(a => string.Format("'{0}'", a))));
                }
                DataTable dtTmp = DatabaseHelper.Instance.ExecuteDataTable(strSelSchema);


                // Fills digest positions 0…maxCol-1 in order; with maxCol 2 and 摘要字段 "c", 摘要0
                // comes from c and 摘要1 is ''.
                for (int j = 0; j < maxCol; j++)
                {
                    bool hadaddDigestColumn = false;

                    //如果摘要字段不存在，或者摘要字段业务表没有字段,则默认还是加上
                    if (digestColumn.Length <= j || digestColumn[j] == "")
                    {
                        // A missing or empty position still emits an empty-string column so the
                        // branch keeps the same shape as the others.
                        selectSql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        for (int k = 0; k < dtTmp.Rows.Count; k++)
                        {
                            if (dtTmp.Rows[k]["字段名"].ToString().Equals(digestColumn[j]))
                            {
                                //如果为日期类型
                                if (dtTmp.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || dtTmp.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    // Style 20 renders dates as yyyy-mm-dd hh:mi:ss text, so date
                                    // digests can be searched with LIKE alongside text ones.
                                    selectSql += ", convert(varchar(500)," + digestColumn[j] + ",20) as 摘要" + j + "";
                                }
                                else
                                {
                                    // Every other type is converted to varchar(500), so all 摘要
                                    // columns share one type across the union.
                                    selectSql += ", convert(varchar(500)," + digestColumn[j] + ") as 摘要" + j + "";
                                }

                                hadaddDigestColumn = true;
                                break;
                            }
                        }

                        //对非表格数据做默认处理
                        if (!hadaddDigestColumn)
                        {
                            // A field named in 摘要字段 but absent from the schema result also gets a
                            // '' placeholder.
                            selectSql += ",'' as 摘要" + j;
                        }
                    }
                }


                //该表不存在事件删除状态
                if (!DatabaseHelper.Instance.ExistColumn(configRow["事件主表"].ToString(), "是否删除", ref strErrMsg))
                {
                    // Tables without 是否删除 are collected here; the column is added after the loop,
                    // before the returned SQL is ever run.
                    lstNoDtColumn.Add(configRow["事件主表"].ToString());
                }

                // Each branch is limited to rows carrying this configuration row's 事件名称.
                selectSql += " from " + configRow["事件主表"].ToString() + " where 事件名称 = '" + configRow["事件名称"].ToString() + "'";
                if (i + 1 >= dtEventConfig.Rows.Count)
                {
                    // Stopping on the last row keeps the text from ending with a dangling UNION
                    // ALL.
                    break;
                }

                selectSql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }


            //为所有不存在的表添加是否删除字段
            if (lstNoDtColumn.Count > 0)
            {
                // Adds an int 是否删除 column to every collected table, a schema change made while
                // only building the query text.
                DatabaseHelper.Instance.InsertColumn(lstNoDtColumn.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref strErrMsg);
            }


            //表关联
            selectSql = string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,caseJoin.更新状态 as 工单当前状态,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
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
             or (历史标志=16 and 已办事件 is NULL) or (历史标志=1 and 已办事件 is NULL)
			) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", selectSql);


            //查询用户关注
            if (string.IsNullOrWhiteSpace(userId))
            {
                // Without a userId the result has no 关注 column.
                selectSql = string.Format(@"select mainTable.* from ({0}) mainTable ", selectSql);
            }
            else
            {
                // 关注 is 1 when the given user has the order in the favourites table,
                // otherwise 0. The column exists only when userId is given.
                selectSql = string.Format(@"select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", selectSql, userId.Replace("'", "''"));
            }


            // "where 1=1" lets every filter below be appended uniformly as " and …".
            selectSql += " where 1=1 ";
            //处理站点检索
            if (!string.IsNullOrWhiteSpace(station))
            {
                selectSql += string.Format(" and 处理站点 in ({0}) ", string.Join(",", station.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }

            //事件状态检索
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                selectSql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }

            //编号检索
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // The same trimmed, quote-doubled text is matched as a substring in every searched
                // column.
                eventInfo = eventInfo.Trim().Replace("'", "''");

                // This opens an OR group over six fixed columns that stays open until the digest
                // terms are added at the end of this block.
                selectSql += string.Format(" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);

                string digestSearchSql = "";
                for (int i = 0; i < maxCol; i++)
                {
                    // Adds one term per digest column; with maxCol 2 it appends " or 摘要0 like … or
                    // 摘要1 like …".
                    digestSearchSql += string.Format(" or 摘要" + i + " like '%{0}%'", eventInfo);
                }

                selectSql = selectSql + digestSearchSql + ")";
            }

            //日期检索
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = new DateTime();
                // If parsing fails, dtFrom keeps the default 0001-01-01, so the lower bound no
                // longer restricts anything. A date filter is added only when both ends are given.
                DateTime.TryParse(dateFrom, out dtFrom);

                // This changes the culture of the current thread, which persists for any later
                // code on it, and dateFrom was parsed before the change.
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime dtTo = TelnoDex.ToolMethod.GetRightDateTo(dateTo);

                // Both bounds are compared as DateTime.ToString text, so their format follows the
                // thread culture at this point.
                selectSql += string.Format(" and 承办时间 >= '{0}' and 承办时间 <= '{1}'", dtFrom.ToString(), dtTo.ToString());
            }

            //事件类型检索
            if (!string.IsNullOrWhiteSpace(operType))
            {
                // Unlike most filters, 操作类型 and 节点名称 take a single value and match it exactly.
                selectSql += string.Format(" and 操作类型='{0}'", operType.Replace("'", "''"));
            }

            //流程名称检索
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                selectSql += string.Format(" and 流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", a.Replace("'", "''")))));
            }

            //节点名称检索
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                selectSql += string.Format(" and 节点名称='{0}'", flowNodeName.Replace("'", "''"));
            }

            //案件状态检索，传入的是数字 0 1 2 7
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                // Entries that are not integers are dropped; "0,x,2" gives " and 是否结束 in (0,2)".
                selectSql += string.Format(" and 是否结束 in ({0})", string.Join(",", caseState.Split(',').Where(a => { int n; return int.TryParse(a, out n); })));
            }

            //已删除的工单不查询
            selectSql += " and (是否删除 is null or 是否删除 <> 1)";

            string mySqlPatrol = "";
            // Selects emergency cases whose EMERGENCYSTATUS is not 1 or is null and whose CASENO
            // is listed in FLOWDOINGCASE. It left-joins each case's plan row with the latest
            // LAUNCHTIME and its summary row with the latest SUMUPTIME; rows that tie on that
            // maximum time all join.
            mySqlPatrol = "select t1.*,t2.USERNAME as LAUNCHNAME,t2.LAUNCHTIME,t2.PLANNAME," +
                "t3.SUMUPNAME,t3.SUMUPTIME from (select * from CIV_EMERGENCYCASE where (EMERGENCYSTATUS<>1 or EMERGENCYSTATUS is null) and" +
                "  CASENO in " + "(select 案件编号 from FLOWDOINGCASE)) t1 left join (select x.* from CIV_CASELAUNCHPLAN x," +
                "(select CASENO,MAX(LAUNCHTIME) as LAUNCHTIME from CIV_CASELAUNCHPLAN group by CASENO) y " +
                "where x.CASENO=y.CASENO and x.LAUNCHTIME=y.LAUNCHTIME) t2 on t1.CASENO=" +
                "t2.CASENO left join (select m.* from CIV_GD_CASESUMUP m,(select CASENO," +
                "MAX(SUMUPTIME) as SUMUPTIME from CIV_GD_CASESUMUP group by CASENO) n where " +
                "m.CASENO=n.CASENO and m.SUMUPTIME=n.SUMUPTIME) t3 on t1.CASENO=t3.CASENO";


            // The inner join keeps only cases that also appear in the emergency-case query.
            selectSql = "select t.*,t1.* from (" + selectSql + ") t join (" + mySqlPatrol + ") t1 on t.工单编号 = t1.CASENO";


            return selectSql;
        }

        /// <summary>
        /// Returns at most one plan name; statusCode "0000" means success and "1001" means bad
        /// input or a query error.
        /// </summary>
        public List<string> GetCaseNewPlan(string CaseNo, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            List<string> listPlanName = new List<string>();
            if (string.IsNullOrEmpty(CaseNo))
            {
                errMsg = "传入工单编号有误，请检查！";
                statusCode = "1001";
                // An empty case number returns null rather than an empty list.
                return null;
            }
            //通过工单编号获取预案信息
            string strSqlPatrol = "  select * from CIV_CASELAUNCHPLAN where CASENO = '" + CaseNo.Replace("'", "''") + "' order by LAUNCHTIME desc";
            DataTable dataTable = DatabaseHelper.Instance.ExecuteDataTable(strSqlPatrol, out errMsg);
            // The query reports failure only through errMsg, so any non-empty message returns null
            // with "1001".
            if (errMsg != "")
            {
                statusCode = "1001";
                return null;
            }
            if (dataTable.Rows.Count > 0)//取发起时间最近的预案
            {
                // Rows are sorted by LAUNCHTIME descending, so row 0 is the latest launch; a case
                // with no plan returns an empty list with "0000".
                listPlanName.Add(DBTool.ToString(dataTable.Rows[0]["PLANNAME"]));
            }
            return listPlanName;
        }
    }
}
