/*
 * Builds SQL text and runs database reads and writes for project-management work orders.
 * GetCaseOverviewBoxSqlV2 reads event configuration first, then composes one large query string
 * from the filter arguments; the caller runs it. It can also add a 是否删除 column to event tables as
 * it goes. The instance methods each stand alone: GetReadCaseTime reads a history time, UpdateBook
 * copies book numbers and coordinates from a map service into 户表_用户信息整合表, and UpdateTotalPayed
 * recomputes a paid total. The two material methods query a separate "materialdb" connection and
 * return either one page of rows or a single total row, and GetMaterialUsedInfoList also writes
 * that total back.
 */
using TelnoDex;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using CityServer.Lawer;
using Robot;
using RalveNia.DAL.SoldeNex;
using RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo;
//using RalveNia.DAL.PRINOTO_Model.HuBiao.WaterMeterInfo;
using System.Configuration;
using CityWorkFlow.Module;
using System.Linq.Expressions;
using System.Web.UI;
using Peldavia.MapGISCitySvr.Lawer;
//using Peldavia.Stdnorm;
using System.Data.SqlClient;
//using RalveNia.DAL.PRINOTO_SequenceInterface;
using System.Resources;
using CityServer.LogManager;

namespace CityServer.Maintenance.LORROVEX
{
    /// <summary>
    /// 案件管理操作接口
    /// </summary>
    public partial class CaseManageOper
    {
        #region 工程管理查询
        /// <summary>
        /// 获取查询工单列表统计信息的Sql
        /// </summary>
        /// <returns></returns>
        public static string GetCaseOverviewBoxSqlV2(string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "", string station = "", string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "", string flowName = "", string flowNodeName = "", string caseState = "", string userId = "", string enddateFrom = "", string enddateTo = "", string waterMeterInfo = "", string userInfo = "", string applydateFrom = "", string applydateTo = "", string projectinfo = "", string designer = "", string natures = "", string branchCore = "", string constructionTeam = "")
        {
            // Passed by ref to both ExistColumn and InsertColumn, so the two helper calls share
            // the same variable.
            string strDBType = "";
            //获得工单类型数据
            string queryFastFormat = "select * from 工单事件配置表 where 1=1";
            // businessType is a comma-separated list; each item is quoted with its single quotes
            // doubled, e.g. "A,B" becomes in ('A','B').
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                queryFastFormat += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(s => string.Format("'{0}'", s.Replace("'", "''")))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                queryFastFormat += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(s => string.Format("'{0}'", s.Replace("'", "''")))));
            }
            // With the default "业务系统", events whose 事件权限 contains ",工程管理" are excluded; any other
            // value keeps only events whose 事件权限 contains "," followed by that value. An empty or
            // whitespace sysType adds no permission filter.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch(sysType)
                {
                    case "业务系统":
                        queryFastFormat += @" and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        queryFastFormat += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        queryFastFormat += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", sysType.Replace("'", "''"));
                        break;
                }
                
            }
            // Only the event configurations kept here feed the union below, one SELECT branch per
            // configuration row.
            var casetable = DataBaseHelper.ExecuteDataTable(queryFastFormat);
            // With no matching event configuration there is nothing to union, so the caller gets
            // an empty string instead of SQL.
            if (casetable == null || casetable.Rows.Count == 0) return "";
            // Every union branch must return the same columns. For example, configs with 摘要字段
            // "a,b" and "c,d,e" give maxCount 3, so each branch emits 摘要0, 摘要1 and 摘要2.
            int maxCount = 0;//工单摘要字段的最大限制
            //获取可用关键字的最大数
            foreach (DataRow dr in casetable.Rows)
            {
                var strs = dr["摘要字段"].ToString().Split(',');
                maxCount = Math.Max(strs.Length, maxCount);
            }
            // Common columns that every event main table is selected with; the summary columns are
            // appended after them.
            queryFastFormat = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            List<string> listTables = new List<string>();
            for (int i = 0; i < casetable.Rows.Count; i++)
            {
                var row = casetable.Rows[i];
                string sqlFields = row["摘要字段"].ToString();
                var querycolumns = sqlFields.Split(',');
                // Joins the field configuration with information_schema.columns so that only
                // configured fields that really exist in the main table come back, together with
                // their SQL data type.
                string str = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", row["事件主表"].ToString());
                // Split always returns at least one element, so this branch always runs; an empty
                // 摘要字段 yields in (''), which matches no field.
                if (querycolumns.Length != 0)
                {
                    str += string.Format(" and 字段名 in ({0})", string.Join(",", querycolumns.Select(s => string.Format("'{0}'", s))));
                }
                var columnTable = DatabaseHelper.Instance.ExecuteDataTable(str);
                // Pads each branch to maxCount summary columns: position a gets the converted
                // field when it is configured and found, and an empty string otherwise.
                for (int a = 0; a < maxCount; a++)
                {
                    bool tempFlag = false;
                    if (querycolumns.Length > a && querycolumns[a] != "")
                    {
                        for (int j = 0; j < columnTable.Rows.Count; j++)
                        {
                            if (columnTable.Rows[j]["字段名"].ToString().Equals(querycolumns[a]))
                            {
                                // Date and datetime fields are converted with style 20 (yyyy-mm-dd
                                // hh:mi:ss), so they are searchable as text by the eventInfo LIKE
                                // filter just like the other summary columns.
                                if (columnTable.Rows[j]["DATA_TYPE"].ToString().Equals("datetime") || columnTable.Rows[j]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    queryFastFormat += ", convert(varchar(500)," + querycolumns[a] + ",20) as 摘要" + a; //处理时间类型的字段
                                }
                                else
                                {
                                    queryFastFormat += ", convert(varchar(500)," + querycolumns[a] + ") as 摘要" + a;
                                }
                                tempFlag = true;
                                break;
                            }
                        }
                        // The configured name was not found among the table's real columns, so an
                        // empty placeholder keeps the column count aligned.
                        if (!tempFlag)
                        {
                            queryFastFormat += ",'' as 摘要" + a;
                        }
                    }
                    else
                    {
                        queryFastFormat += ",'' as 摘要" + a;
                    }
                }
                // Every branch selects 是否删除, so any main table without that column is collected
                // here and gets the column added before the query is returned.
                if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", ref strDBType))
                {
                    listTables.Add(row["事件主表"].ToString());
                }
                queryFastFormat += " from " + row["事件主表"]; //连接主表
                // Separates branches with "union all" and adds nothing after the last one, so the
                // text ends with a from-clause.
                if (i + 1 >= casetable.Rows.Count)
                {
                    break;
                }
                else
                {
                    queryFastFormat += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
                }
            }

            if (listTables.Count > 0)
            {
                // Adds an int 是否删除 column to each collected table. This changes the schema while
                // the query is only being built.
                bool result = DatabaseHelper.Instance.InsertColumn(listTables.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref strDBType);
            }
            // Wraps the union as T and attaches flow data. landNow keeps one flow record per case,
            // the one with the highest ID0, where the ROW_NUMBER partition by 案件编号 gives b=1. It
            // is limited to 流程ID 38 or 41 and to the listed 历史标志/已办事件 combinations. Only the users
            // join is a left join, so a case with no matching handler still appears; a case
            // missing any other configuration row is dropped.
            queryFastFormat = String.Format(@"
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
			FROM  LANDFLOWGLOB landEx where (流程ID=38 or 流程ID=41) and ( (已办事件 IS NOT NULL and 历史标志 = 1) or (已办事件 IS NULL and 历史标志 = 0 )
             or (历史标志=16 and 已办事件 is NULL) or (历史标志=1 and 已办事件 is NULL) )
			) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", queryFastFormat);


            // Without a userId the result has no 关注 column; with one, each row gets 关注 as 0 or 1
            // for that user.
            if (string.IsNullOrWhiteSpace(userId))
            {
                queryFastFormat = string.Format("select mainTable.* from ({0}) mainTable ", queryFastFormat);
            }
            else
            {
                // 关注 is 1 only when the given user (userId) has this work order in 工单用户关注表.
                // The outer select re-wraps it so later WHERE clauses apply the same way in both
                // branches.
                queryFastFormat = string.Format("select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", queryFastFormat, userId.Replace("'", "''"));
            }
            // "1=1" lets every optional filter below be appended uniformly with " and".
            queryFastFormat += " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                queryFastFormat += string.Format(" and 处理站点 in ({0}) ", string.Join(",", station.Split(',').Select(s => string.Format("'{0}'", s.Replace("'", "''")))));
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                queryFastFormat += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(s => string.Format("'{0}'", s.Replace("'", "''")))));
            }
            // The keyword is matched against fixed columns and every 摘要0..摘要(maxCount-1) inside
            // one parenthesised OR group, so it combines with the other filters by AND.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim().Replace("'", "''");
                queryFastFormat += string.Format(" and (工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);
                for (int i = 0; i < maxCount; i++) queryFastFormat += string.Format(" or 摘要" + i + " like '%{0}%'", eventInfo);
                queryFastFormat += ")";
            }
            // This handling-time filter applies only when both bounds are given; if dateFrom fails
            // to parse, dtFrom stays DateTime.MinValue.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {

                DateTime dtFrom = new DateTime();
                var resultFrom = DateTime.TryParse(dateFrom, out dtFrom);
                // Sets the current thread's culture to zh-CN before the dates are turned into
                // text, so the literals are formatted with that culture. The setting stays on the
                // thread after this method returns.
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime dtTo = ToolMethod.GetRightDateTo(dateTo);
                queryFastFormat += string.Format(" and 承办时间 >= '{0}' and 承办时间 <= '{1}'", dtFrom.ToString(), dtTo.ToString());
            }
            if (!string.IsNullOrWhiteSpace(operType))
            {
                queryFastFormat += string.Format(" and 操作类型='{0}'", operType.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                queryFastFormat += string.Format(" and 流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(s => string.Format("'{0}'", s.Replace("'", "''")))));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                queryFastFormat += string.Format(" and 节点名称='{0}'", flowNodeName.Replace("'", "''"));
            }
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                // Unlike the other lists, caseState items are trimmed, so "0, 1" becomes in
                // ('0','1').
                queryFastFormat += string.Format(" and 是否结束 in ({0})", string.Join(",", caseState.Split(',').Select(s => string.Format("'{0}'", s.Trim().Replace("'", "''")))));
            }
            // Rows with 是否删除 null count as not deleted; this depends on the column that was added
            // to every main table above.
            queryFastFormat += " and (是否删除 is null or 是否删除 <> 1)";

            // Subquery of finished work orders. Each given bound also adds 是否结束 = 1, so either
            // bound alone restricts the result to finished orders.
            string endTimeSql = "select 工单编号 from 工单流程状态表 where 1=1";

            DateTime dtExpectTimeFrom = new DateTime();
            DateTime dtExpectTimeTo = new DateTime();
            if (!string.IsNullOrEmpty(enddateFrom))
            {
                var resultFrom = DateTime.TryParse(enddateFrom, out dtExpectTimeFrom);
                endTimeSql += string.Format(" and 是否结束 = 1 and 结束时间 >= '{0}'", dtExpectTimeFrom);
            }

            if (!string.IsNullOrEmpty(enddateTo))
            {
                var resultTo = DateTime.TryParse(enddateTo, out dtExpectTimeTo);
                endTimeSql += string.Format(" and 是否结束 = 1 and 结束时间 <= '{0}'", dtExpectTimeTo);
            }

            // The end-time subquery is attached only when at least one end-date bound is
            // non-blank.
            if (!string.IsNullOrWhiteSpace(enddateFrom) || !string.IsNullOrWhiteSpace(enddateTo)) queryFastFormat += " and 工单编号 in (" + endTimeSql + ")";
            // Meter, customer and apply-date filters run against 户表报装事件表 left-joined to the
            // user-info table. They narrow the main query through an "in" subquery on 工单编号,
            // attached only when one of them is given.
            string userSql = "select t.工单编号 from 户表报装事件表 t left join 户表_用户信息整合表 t1 on t.工单编号 = t1.工单编号 where 1=1";
            if (!string.IsNullOrWhiteSpace(waterMeterInfo))
            {
                waterMeterInfo = waterMeterInfo.Trim().Replace("'", "''");
                userSql += string.Format(" and ( 条形码 like '%{0}%' or 钢印号 like '%{0}%') ", waterMeterInfo);
            }
            if (!string.IsNullOrWhiteSpace(userInfo))
            {
                userInfo = userInfo.Trim().Replace("'", "''");
                userSql += string.Format(" and ( 客户号 like '%{0}%' or 客户名称 like '%{0}%' or 客户地址 like '%{0}%' or 手机号码 like '%{0}%') ", userInfo);                
            }

            DateTime dtApplyFrom = new DateTime();
            if (!string.IsNullOrEmpty(applydateFrom))
            {
                var resultFrom = DateTime.TryParse(applydateFrom, out dtApplyFrom);
                // The parsed date is written with DateTime.ToString in the thread's current
                // culture; an unparsable input becomes DateTime.MinValue.
                userSql += string.Format(" and 受理时间 >= '{0}' ", dtApplyFrom.ToString());
            }

            DateTime dtApplyTo = new DateTime();
            if (!string.IsNullOrEmpty(applydateTo))
            {
                var resultTo = DateTime.TryParse(applydateTo, out dtApplyTo);
                userSql += string.Format(" and 受理时间 <= '{0}' ", dtApplyTo.ToString());
            }

            if (!string.IsNullOrWhiteSpace(waterMeterInfo) || !string.IsNullOrWhiteSpace(userInfo) || !string.IsNullOrWhiteSpace(applydateFrom) || !string.IsNullOrWhiteSpace(applydateTo)) queryFastFormat += " and 工单编号 in (" + userSql + ")";
            //关联户表报装和户表简易两张表
            string hbsql0 = @"select 工单编号,申请号,受理号,建议性质,工程名称,工程地址,联系人,联系电话,设计人姓名 from 户表报装工单表 where 1=1";
            string hbsql1 = @"select 工单编号,申请号,受理号,建议性质,工程名称,工程地址,联系人,联系电话,设计人姓名 from 户表简易流程工单表 where 1=1";
            if (!string.IsNullOrWhiteSpace(projectinfo))
            {
                projectinfo = projectinfo.Trim().Replace("'", "''");
                hbsql0 += string.Format(" and (工程名称 like '%{0}%' or 工程地址 like '%{0}%' or 联系人 like '%{0}%' or 联系电话 like '%{0}%') ", projectinfo);
                hbsql1 += string.Format(" and (工程名称 like '%{0}%' or 工程地址 like '%{0}%' or 联系人 like '%{0}%' or 联系电话 like '%{0}%') ", projectinfo);
            }

            if (!string.IsNullOrWhiteSpace(designer))
            {
                designer = designer.Trim().Replace("'", "''");
                hbsql0 += string.Format(" and 设计人姓名 = '{0}'", designer);
                hbsql1 += string.Format(" and 设计人姓名 = '{0}'", designer);
            }
            if (!string.IsNullOrWhiteSpace(natures))
            {
                natures = natures.Trim().Replace("'", "''");
                hbsql0 += string.Format(" and  建议性质 = '{0}'", natures);
                hbsql1 += string.Format(" and  建议性质 = '{0}'", natures);
            }
            if (!string.IsNullOrWhiteSpace(branchCore))
            {
                branchCore = branchCore.Trim().Replace("'", "''");
                hbsql0 += string.Format(" and  分中心 = '{0}'", branchCore);
                hbsql1 += string.Format(" and  分中心 = '{0}'", branchCore);
            }
            if (!string.IsNullOrWhiteSpace(constructionTeam))
            {
                constructionTeam = constructionTeam.Trim().Replace("'", "''");
                hbsql0 += string.Format(" and  施工单位 = '{0}'", constructionTeam);
                hbsql1 += string.Format(" and  施工单位 = '{0}'", constructionTeam);
            }
            // The inner join with the union of both order tables means only work orders present in
            // 户表报装工单表 or 户表简易流程工单表 are returned, even when no project filter is given. UNION also
            // removes duplicate rows between the two tables.
            queryFastFormat = "select t.*,t2.申请号,t2.受理号,t2.建议性质,t2.工程名称,t2.工程地址,t2.联系人,t2.联系电话,t2.设计人姓名 from (" + queryFastFormat +
                  ") t join (select * from (" + hbsql0 + ") as t1 union (" + hbsql1 + ")) as t2 on t.工单编号 = t2.工单编号" ;
            return queryFastFormat;
        }
        #endregion

        #region 工程管理功能操作

        /// <summary>
        /// 最近访问时间
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="nodeName"></param>
        /// <param name="userID"></param>
        /// <returns></returns>
        public string GetReadCaseTime(string caseNo, string nodeName = "", string userID = "")
        {
            // Without a userID the lookup matches any operator; with one, the ID is turned into a
            // user name, because the history table is filtered by 操作人名称.
            string nicName = "";
            if (!string.IsNullOrWhiteSpace(userID)) nicName = WorkFlowSupport.GetUserNameByID(DBTool.ToInt(userID));
            // Reads one 操作时间 from the history rows with 移交方向 = 0 for this case and node; null
            // arguments are treated as empty strings.
            string strSql = string.Format("select top 1 操作时间 from [dbo].[工单历史操作记录表] where 移交方向 = 0 and 工单编号 = '{0}' and 节点名称 = '{1}'", (caseNo ?? "").Replace("'", "''"), (nodeName ?? "").Replace("'", "''"));
            if (!string.IsNullOrWhiteSpace(nicName))
            {
                strSql += string.Format(" and 操作人名称 = '{0}'", nicName.Replace("'", "''"));
            }
            object retObj = DataBaseHelper.ExecuteScalar(strSql);
            // No matching history row yields an empty string rather than a date.
            if (retObj == null)
            {
                return "";
            }
            else
                return DBTool.ToDateString(retObj);
        }

        /// <summary>
        /// 更新册本号等信息
        /// </summary>
        /// <param name="caseNo"></param>
        /// <param name="flowName"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public int UpdateBook(string caseNo, string flowName, out string errMsg, out string statusCode)
        {
            // statusCode stays "0000" on success; "1007" means a map-service result that was empty
            // or partly failed, and "1008" means an exception.
            errMsg = "";
            statusCode = "0000";
            var field = "工单编号";
            // Partial-acceptance flows identify their rows through 局验工单编号 rather than 工单编号, and
            // every query below uses the chosen column.
            if (flowName == "户表局部验收")
            {
                field = "局验工单编号";
            }
            var safeCaseNo = (caseNo ?? "").Replace("'", "''");
            try
            {
                // If the MapServerNameBook setting is missing, ToString on null throws, and the
                // catch block returns 0 with "1008".
                var mapString = ConfigurationManager.AppSettings["MapServerNameBook"].ToString();//册本服务器配置名
                //判断户表无效辅助水表工单一致性
                var sqlstrV = @"select distinct GIS工单编号 from 户表_用户信息整合表 where " + field + "='" + safeCaseNo + "' and (是否删除=0 or 是否删除 is null)";
                var csdrV = DataBaseHelper.ExecuteDataTable(sqlstrV, out errMsg);
                // More than one distinct GIS工单编号 (an empty value counts) among non-deleted rows
                // means the rows disagree. One non-empty value is copied into the rows where it is
                // empty or null, e.g. distinct values 'G1' and '' lead to the '' rows getting
                // 'G1'. A failure here is only logged and processing continues.
                if (csdrV.Rows.Count > 1)//发生Bug 多个GIS工单编号不一致
                {
                    var gisNo = DBTool.ToString(DataBaseHelper.ExecuteScalar("select GIS工单编号 from 户表_用户信息整合表 where " + field + "='" + safeCaseNo + "' and (是否删除=0 or 是否删除 is null) and GIS工单编号<>''", out errMsg));//选择其中一个有效的GIS工单编号更新到其他的空记录
                    var count = DataBaseHelper.ExecuteNonQuery(@"update 户表_用户信息整合表 set GIS工单编号='" + gisNo.Replace("'", "''") + @"'
                                                where " + field + "='" + safeCaseNo + "' and (是否删除=0 or 是否删除 is null) and (GIS工单编号='' or GIS工单编号 is null)", out errMsg);
                    if (count < 1 || errMsg != "")
                    {
                        Logger.Append(DateTime.Now, "册本更新同步gis工单编号", "UpdateBook", 1, "同步失败：工单编号：" + caseNo, errMsg, DBTool.GetClientIP());
                    }
                }
                // Rows where 是否删除 is null are selected explicitly, because SQL compares
                // null as unknown.
                var sqlstr = @"select distinct 水表集号 from 户表_用户信息整合表 where " + field + " = '{0}'  and (是否删除 <> 1 or 是否删除 is null)";
                sqlstr = string.Format(sqlstr, safeCaseNo);
                // A null table ends the method with 0, while statusCode is still "0000" and errMsg
                // holds whatever the query reported.
                var dt = DataBaseHelper.ExecuteDataTable(sqlstr, out errMsg);
                if (dt == null)
                {
                    return 0;
                }

                // Builds a comma list of the non-blank meter set numbers, e.g. "A1,A2,", and trims
                // the trailing comma when it is passed to the map service.
                string devcodes = "";
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["水表集号"].ToString()))
                    {
                        devcodes += dt.Rows[i]["水表集号"].ToString() + ",";
                    }
                }

                //调用地图服务查册本号和坐标
                var gdbpOpr = new VelteFen();
                var bookResult = gdbpOpr.GetWaterMeterBookInfo(mapString, devcodes.TrimEnd(','));
                // Each returned entry updates 册本号, GISX and GISY on the rows matching both its
                // devCode and this case. An update that touches no row counts as a failure.
                // Updates already made stay in place, because there is no transaction.
                if (bookResult.result.Count > 0)
                {
                    var failCon = 0;
                    var reErrMsg = "";
                    for (var i = 0; i < bookResult.result.Count; i++)
                    {
                        var updatesql = @"update 户表_用户信息整合表  set 册本号='{0}',GISX='{1}',GISY='{2}'  where  水表集号='{3}' and  " + field + "='{4}'";
                        var bookNo = Convert.ToString(bookResult.result[i].bookNo).Replace("'", "''");
                        var devCode = Convert.ToString(bookResult.result[i].devCode).Replace("'", "''");
                        updatesql = string.Format(updatesql, bookNo, bookResult.result[i].dot.X, bookResult.result[i].dot.Y, devCode, safeCaseNo);
                        var cou = DataBaseHelper.ExecuteNonQuery(updatesql, out reErrMsg);
                        if (cou <= 0)
                        {
                            failCon++;
                        }
                    }
                    // Any failed update makes the whole call return 0 with "1007", even though the
                    // other rows were updated.
                    if (failCon > 0)
                    {
                        errMsg = "部分册表更新失败";
                        statusCode = "1007";
                        return 0;
                    }
                    return 1;
                }
                // An empty result from the map service is reported as "1007", and errMsg includes
                // the result object's ToString text.
                errMsg = "bookResult结果" + bookResult.result;
                statusCode = "1007";
                return 0;
            }
            catch (Exception ex)
            {
                errMsg = "抛出异常：" + ex.Message;
                statusCode = "1008";
                return 0;
            }
        }

        /// <summary>
        /// 更新已付总金额
        /// </summary>
        /// <param name="id"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int UpdateTotalPayed(string id, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // Sums 同意金额 over the non-deleted progress-payment rows of the work order that owns row
            // id, leaving out row id itself. For example, with rows A(100), B(50) and C(30), id =
            // C gives 150.
            string sql = string.Format(@"select 工单编号,SUM(同意金额)同意金额总计 from 户表_施工进度款详情 
                        where 工单编号 in (select 工单编号 from 户表_施工进度款详情 where ID ='{0}') 
                       and ID!='{0}' and (是否删除<>1 or 是否删除 is null) group by 工单编号", (id ?? "").Replace("'", "''"));
            var dtTotal = DataBaseHelper.ExecuteDataTable(sql, out errMsg);
            // A null table or any error text is reported as "1008" with a generic message, and
            // errMsg is overwritten.
            if (dtTotal == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误";
                return 0;
            }
            else
            {
                // When row id is the order's only non-deleted row, the query returns nothing; the
                // stored total is then left unchanged and 1 is still returned.
                if (dtTotal.Rows.Count > 0)
                {
                    sql = string.Format("update 户表报装工单表 set 施工进度款已付总金额={0} where 工单编号='{1}'", DBTool.ToDecimal(dtTotal.Rows[0]["同意金额总计"]), DBTool.ToString(dtTotal.Rows[0]["工单编号"]).Replace("'", "''"));
                    // Only a negative count or error text counts as failure; an update that
                    // matches no order row still returns 1.
                    if (DataBaseHelper.ExecuteNonQuery(sql, out errMsg) < 0 || errMsg != "")
                    {
                        statusCode = "1008";
                        errMsg = "更新户表报装工单表总金额失败！";
                        return 0;
                    }
                }
                return 1;
            }
        }

        
        /// <summary>
        /// 更改得到物料预算信息（external api)
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="direction"></param>
        /// <param name="applyNo"></param>
        /// <param name="totalNum"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public List<MaterialDetailInfo> GetMaterialBudgetInfoList(int pageSize, int pageIndex, string sortFields, string direction, string applyNo, out int totalNum, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;
            // Material queries run on the separate "materialdb" connection, not the default one
            // used elsewhere in this file.
            string materialCon = ConnectionStringManager.GetConnString("materialdb");
            List<MaterialDetailInfo> result = new List<MaterialDetailInfo>();
            // Joins quotation lines to inventory, unit, project, quotation header and department;
            // each line's 总价 is quantity × origDiscountPrice.
            string sql = @" select t5.name 部门名称,t3.Code 受理号,t1.id,t1.name 名称,t1.specification 规格,t2.name 单位,t.quantity 数量,
                            t.origDiscountPrice 单价,t.quantity*t.origDiscountPrice 总价,t.idproject 申请号id,t3.Name 申请号
                            from SA_SaleQuotation_b t
                            join AA_Inventory t1 on t.idinventory=t1.id
                            join AA_Unit t2 on t.idunit=t2.id
                            join AA_Project t3 on t.idproject=t3.id
                            JOIN SA_SaleQuotation t4 on t4.id=t.idSaleQuotationDTO 
                            join AA_Department t5 on t5.id=t4.iddepartment
                            where 1=1 ";
            // applyNo is matched against the project Name (exposed as 申请号); without it, lines of
            // all projects are included.
            if (!string.IsNullOrWhiteSpace(applyNo))
            {
                sql += string.Format(" and t3.Name='{0}'", applyNo.Replace("'", "''"));
            }
            // Groups by department, name, spec, unit price and unit, summing quantity and total,
            // with at most 10000 groups; totalNum is counted on this grouped query.
            sql = String.Format(@"select top 10000 部门名称,名称,规格,单价,单位,SUM(数量)数量,SUM(总价)总价
                            from({0})T
                            group by 部门名称,名称,规格,单价,单位
                            order by 部门名称 desc",sql);
            totalNum = DataBaseHelper.GetRecordCount(sql, materialCon, out errMsg);
            var dt = DataBaseHelper.ExecuteDataTable(sql, materialCon, out errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
            }
            // Pages are 1-based: pageSize 20 and pageIndex 3 give startIndex 41 and endIndex 61,
            // passed to GetPagedQuerySql2 ordered by 部门名称, descending only when direction is
            // "desc".
            if (pageSize > 0 && pageIndex > 0)
            {
                //获取分页后的预算信息
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                sql = DataBaseHelper.GetPagedQuerySql2(sql, "部门名称", startIndex, endIndex, direction == "desc");
                dt = DataBaseHelper.ExecuteDataTable(sql, materialCon, out errMsg);

                if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1008";
                    errMsg = "数据库查询错误！";
                }
                foreach (DataRow row in dt.Rows)
                {
                    var temp = new MaterialDetailInfo();
                    temp.部门名称 = DBTool.ToString(row["部门名称"]);
                    temp.名称 = DBTool.ToString(row["名称"]);
                    temp.规格 = DBTool.ToString(row["规格"]);
                    temp.单位 = DBTool.ToString(row["单位"]);
                    temp.单价 = DBTool.ToDouble(row["单价"]);
                    temp.数量 = DBTool.ToDouble(row["数量"]);
                    temp.总价 = DBTool.ToDouble(row["总价"]);
                    result.Add(temp);
                }
            }
            else
            {
                //获取预算信息合计
                var temp = new MaterialDetailInfo();
                temp.名称 = "预算合计";
                foreach (DataRow row in dt.Rows)
                {
                    temp.总价 += DBTool.ToDouble(row["总价"]);
                }
                temp.总价 = Math.Round(temp.总价, 2);
                result.Add(temp);
            }
            return result;
        }

        /// <summary>
        /// 获取实际材料明细
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="direction"></param>
        /// <param name="applyNo"></param>
        /// <param name="totalNum"></param>
        /// <param name="errMsg"></param>
        /// <param name="statusCode"></param>
        /// <returns></returns>
        public List<MaterialDetailInfo> GetMaterialUsedInfoList(int pageSize, int pageIndex, string sortFields, string direction, string applyNo, out int totalNum, out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            totalNum = 0;
            string materialCon = ConnectionStringManager.GetConnString("materialdb");
            List<MaterialDetailInfo> result = new List<MaterialDetailInfo>();
            // Issue/return record lines. 领退料类型 is 1 when the business type name contains 领料, -1
            // when it contains 退料, and 0 otherwise; 领料 is tested first.
            string sql = @" select t3.Code 受理号,t1.id,t1.name 名称,t1.specification 规格,t2.name 单位,t.quantity 数量,
                            t.price 单价,t.amount 总价,t.idproject 申请号id,t3.Name 申请号,t5.name 领退料名称,
                            case when t5.name like '%领料%' then 1 when t5.name like '%退料%' then -1 else 0 end 领退料类型
                            from ST_RDRecord_b t
                            join AA_Inventory t1 on t.idinventory=t1.id
                            join AA_Unit t2 on t.idunit=t2.id
                            join AA_Project t3 on t.idproject=t3.id
                            join ST_RDRecord t4 on t.idRDRecordDTO =t4.id
                            join AA_BusiType t5 on t4.idbusitype = t5.id
                            where 1=1 ";
            if (!string.IsNullOrWhiteSpace(applyNo))
            {
                sql += string.Format(" and t3.Name='{0}'", applyNo.Replace("'", "''"));
            }
            // Only issue and return lines remain, so totalNum and the pages count only those rows.
            sql = "select * from (" + sql + ") t where t.领退料类型<>0";
            totalNum = DataBaseHelper.GetRecordCount(sql, materialCon, out errMsg);
            var dt = DataBaseHelper.ExecuteDataTable(sql, materialCon, out errMsg);
            if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "1008";
                errMsg = "数据库查询错误！";
            }

            if (pageSize > 0 && pageIndex > 0)
            {
                //获取分页后的实际材料信息
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                // Paging works as in the budget list (pageSize 20, pageIndex 3 gives 41 and 61),
                // but rows are ordered by the inventory id.
                sql = DataBaseHelper.GetPagedQuerySql2(sql, "id", startIndex, endIndex, direction == "desc");
                dt = DataBaseHelper.ExecuteDataTable(sql, materialCon, out errMsg);

                if (dt == null || !string.IsNullOrWhiteSpace(errMsg))
                {
                    statusCode = "1008";
                    errMsg = "数据库查询错误！";
                }
                foreach (DataRow row in dt.Rows)
                {
                    var temp = new MaterialDetailInfo();
                    temp.项目编号 = DBTool.ToString(row["受理号"]);
                    temp.名称 = DBTool.ToString(row["名称"]);
                    temp.规格 = DBTool.ToString(row["规格"]);
                    temp.单位 = DBTool.ToString(row["单位"]);
                    temp.单价 = DBTool.ToDouble(row["单价"]);
                    temp.数量 = DBTool.ToDouble(row["数量"]);
                    temp.总价 = DBTool.ToDouble(row["总价"]);
                    temp.领退料名称 = DBTool.ToString(row["领退料名称"]);
                    temp.领退料类型 = DBTool.ToString(row["领退料类型"]);
                    // Rows of type "0" are not added to the page result.
                    if (temp.领退料类型 == "0")
                    {
                    }
                    else
                        result.Add(temp);
                }
            }
            else
            {
                //获取实际材料合计
                var temp = new MaterialDetailInfo();
                temp.名称 = "预算合计";
                double total1 = 0;
                double total2 = 0;
                foreach (DataRow row in dt.Rows)
                {
                    if (DBTool.ToInt(row["领退料类型"]) == 1)
                    {
                        total1 += DBTool.ToDouble(row["总价"]);
                    }
                    if (DBTool.ToInt(row["领退料类型"]) == -1)//负
                    {
                        total2 += Math.Abs(DBTool.ToDouble(row["总价"]));
                    }
                }
                temp.总价 = total1-total2 ;
                temp.总价 = Math.Round(temp.总价, 2);
                // Besides returning the total, this path writes it to 实际工程材料款 of the order whose
                // 申请号 equals applyNo, with null treated as an empty string; the update's result is
                // not checked.
                DataBaseHelper.ExecuteNonQuery(string.Format("update 户表报装工单表 set 实际工程材料款={0} where 申请号='{1}'", temp.总价, (applyNo ?? "").Replace("'", "''")));
                result.Add(temp);
            }
            return result;
        }
        #endregion
    }
}
