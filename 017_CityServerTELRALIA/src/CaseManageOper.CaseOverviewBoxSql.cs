/*
 * Builds, without running it, the SQL text for a work-order overview list and returns it as a
 * string. It first reads the matching event configurations from 工单事件配置表. For each one it writes a
 * select on that event's main table, and it joins all of these with union all. The union is then
 * wrapped in joins to the work-order status, workflow, node, user and config tables, and optional
 * filters are appended as further where conditions. Along the way it may add a 是否删除 column to main
 * tables that lack one, so the database can change before the text is returned.
 */
namespace CityServer.TELRALIA
{
    using CityServer.AICares.Model;
    using CityServer.DataTypes;
    using CityServer.TELRALIA.DAL;
    using static CityServer.TELRALIA.DAL.CaseOptimization;
    using CityServer.TELRALIA.DAL.FileExcel;
    using CityServer.TELRALIA.Model;
    using CityServer.GISProject;
    using CityServer.Lawer.Model;
    using CityServer.Lawer.Server;
    using CityServer.LogManager;
    using CityServer.Megw.DataAccess;
    using CityServer.Megw.DataAccess.DataModel;
    using CityServer.Megw.FlowChart;
    using CityServer.Normal;
    using CityWorkFlow;
    using MapGISCitySvr_Patrol_Standard;
    using MelveTec.WorkFlowDotNet;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using NPOI.HPSF;
    using NPOI.HSSF.UserModel;
    using NPOI.OpenXmlFormats.Dml.Spreadsheet;
    using NPOI.OpenXmlFormats.Dml.WordProcessing;
    using NPOI.OpenXmlFormats.Spreadsheet;
    using NPOI.SS.UserModel;
    using NPOI.XSSF.UserModel;
    using Robot;
    using ServerInformation;
    using System;
    using DBTool = CityServer.Lawer.DBTool;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Globalization;
    using System.IO.Compression;
    using System.Linq;
    using System.ServiceModel.Channels;
    using System.Threading;
    using System.Web;
    using Peldavia.MapGISCitySvr.Common;
    using Peldavia.MapGISCitySvr.DataModel;
    using Peldavia.MapGISCitySvr.Lawer;
    using TelnoDex;

    public partial class CaseManageOper
    {
        /// <summary>
        /// 事件摘要信息查询
        /// </summary>
        /// <param name="sysType">当前系统类型，业务系统 运管系统</param>
        /// <param name="eventType">事件类型(逗号分隔)(传单个事件类型，也传逗号分隔的字符串)</param>
        /// <param name="businessType">事件分类 (逗号分隔)</param>
        /// <param name="operType">操作类型,是否上报</param>
        /// <param name="station">站点，逗号分隔</param>
        /// <param name="eventState">事件状态, 逗号分隔</param>
        /// <param name="eventInfo">事件编号，上报人，上报人单位</param> 
        /// <param name="dateFrom">查询时间段，开始时间</param>
        /// <param name="dateTo">查询时间段，结束时间</param>
        /// <param name="flowName">流程名称</param>
        /// <param name="flowNodeName">节点名称</param>
        /// <param name="caseState">是否结束，0，正在处理、1已结束</param>
        /// <param name="userId">当前用户编号</param>
        /// <returns></returns>
        public static string GetCaseOverviewBoxSqlV(string sysType = "业务系统",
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
                                                   string reporDateTo = "",
                                                   string type = "",
                                                   string GJlength = "",
                                                   bool hashQuery = true
            )
        {
            string strError = "";

            // The join to 工单事件流程配置表 is what lets the flowName filter below work on event configs.
            // distinct keeps one row per event configuration when an event has several flows, and
            // where 1=1 lets every later filter simply start with " and ".
            string queryColumnSql = "select distinct 工单事件配置表.* from 工单事件配置表 \r\n                             join [工单事件流程配置表] on 工单事件配置表.[事件名称]=工单事件流程配置表.事件名称\r\n                             where 1=1";

            //业务类型
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Each comma-separated value becomes a quoted item in an IN list, so "a,b" turns
                // into in ('a','b'). eventType and flowName below are handled the same way.
                queryColumnSql += string.Format(" and 工单事件配置表.业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }
            //事件名称
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                queryColumnSql += string.Format(" and 工单事件配置表.事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }

            if (!string.IsNullOrWhiteSpace(flowName))
            {
                queryColumnSql += string.Format(" and 工单事件流程配置表.[流程名称] in ({0}) ", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }

            //系统类型
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // For "业务系统", the query drops every event whose 事件权限 contains ",工程管理". Any other
                // value, including "工程管理" itself, keeps only events whose 事件权限 contains ","
                // followed by that value. For example, "运管系统" adds like '%,运管系统%'.
                switch (sysType)
                {
                    case "业务系统":
                        queryColumnSql += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        queryColumnSql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", EscapeSqlLiteral(sysType));
                        break;
                    default:
                        queryColumnSql += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", EscapeSqlLiteral(sysType));
                        break;
                }

            }

            DataTable dtEventName = Robot.DatabaseHelper.Instance.ExecuteDataTable(queryColumnSql);

            // An empty string, not SQL, comes back when no event configuration matches, so callers
            // must check for it before running the result.
            if (dtEventName == null || dtEventName.Rows.Count == 0)
            {
                return "";
            }

            int maxColumn = 0;
            foreach (DataRow dr in dtEventName.Rows)
            {
                // Every branch of the union must produce the same number of columns, so the widest
                // 摘要字段 list sets the count. For example, with "a,b" on one event and "x,y,z" on
                // another, maxColumn is 3, and the first event's branch pads 摘要2 with ''.
                maxColumn = Math.Max(dr["摘要字段"].ToString().Split(',').Length, maxColumn);

            }

            string querySql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            List<string> mLostIsDelTable = new List<string>();
            for (int drIndex = 0; drIndex < dtEventName.Rows.Count; drIndex++)
            {
                DataRow dr = dtEventName.Rows[drIndex];
                string[] eventSummaryFields = dr["摘要字段"].ToString().Split(',');
                // Joining the field config with information_schema.columns keeps only summary
                // fields that are both configured and really present on the event's main table. It
                // also supplies DATA_TYPE, which decides the formatting below.
                string queryColunmSql = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"].ToString());

                if (eventSummaryFields.Length > 0)
                {
                    queryColunmSql += string.Format(" and 字段名 in ({0})", string.Join(",", eventSummaryFields.Select(a => string.Format("'{0}'", a))));
                }

                DataTable dtEventSumaryField = Robot.DatabaseHelper.Instance.ExecuteDataTable(queryColunmSql);

                // Summary columns are named by position, 摘要0 to 摘要{maxColumn-1}. A field that is
                // blank, missing from the list, or not found in dtEventSumaryField still yields a
                // '' column, so the branch keeps its width.
                for (int sumaryIndex = 0; sumaryIndex < maxColumn; sumaryIndex++)
                {
                    bool bHaveColumn = false;
                    if (eventSummaryFields.Length <= sumaryIndex || eventSummaryFields[sumaryIndex] == "")
                    {
                        querySql += string.Format(",'' as 摘要{0}", sumaryIndex);
                        continue;
                    }

                    if (dtEventSumaryField != null)
                    {
                        for (int eventSummaryIndex = 0; eventSummaryIndex < dtEventSumaryField.Rows.Count; eventSummaryIndex++)
                        {
                            if (dtEventSumaryField.Rows[eventSummaryIndex]["字段名"].ToString().Equals(eventSummaryFields[sumaryIndex]))
                            {
                                // Date and datetime fields are converted with style 20, which
                                // gives yyyy-mm-dd hh:mi:ss text. Every other type is converted to
                                // varchar(500) with the default format.
                                if (dtEventSumaryField.Rows[eventSummaryIndex]["DATA_TYPE"].ToString().Equals("datetime")
                                        || dtEventSumaryField.Rows[eventSummaryIndex]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    querySql += string.Format(", convert(varchar(500),{0},20) as 摘要{1}", eventSummaryFields[sumaryIndex], sumaryIndex);
                                }
                                else
                                {
                                    querySql += string.Format(", convert(varchar(500),{0}) as 摘要{1}", eventSummaryFields[sumaryIndex], sumaryIndex);
                                }
                                bHaveColumn = true;
                                break;
                            }
                        }
                    }

                    if (!bHaveColumn)
                    {
                        querySql += string.Format(",'' as 摘要{0}", sumaryIndex);
                    }
                }

                if (!Robot.DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", ref strError))
                {
                    mLostIsDelTable.Add(dr["事件主表"].ToString());
                }

                if (dr["事件主表"].ToString() == "维修_抢维修事件工单表")
                {
                    // Only the maintenance table has a real pipe diameter. The first three
                    // characters from the first digit become 管径, so 'DN300' gives '300' and
                    // 'DN500以上' gives '500'. 管径1 keeps the raw text, which lets the diameter
                    // filter tell DN500 apart from DN500以上. Every other table emits '' for both
                    // columns so the union stays aligned.
                    querySql += ",SUBSTRING(管径,PATINDEX('%[0-9]%', 管径),3) AS 管径, 管径 as 管径1";
                }
                else
                {
                    querySql += ",''as 管径,''as 管径1";
                }

                querySql += " from " + dr["事件主表"].ToString() + " where 事件名称 = '" + dr["事件名称"].ToString() + "'";

                // A union all, followed by the fixed column list, is appended only when another
                // configuration row follows. After the last row the loop ends and no union is
                // added.
                if (drIndex + 1 < dtEventName.Rows.Count)//最后一条不加union
                {
                    querySql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
                }
                else
                {
                    break;
                }
            }

            // The missing 是否删除 columns are added to the database now, before the SQL is returned,
            // so the select text built above refers to a column that will exist.
            if (mLostIsDelTable.Count > 0)
            {
                Robot.DatabaseHelper.Instance.InsertColumn(mLostIsDelTable.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref strError);
            }
            // For each 案件编号, keeps the single row with the highest ID0 among rows in one of the
            // three allowed 历史标志/已办事件 combinations. Row_Number is numbered per case, and b = 1
            // picks the top row.
            string landflowglob =
            $@"(SELECT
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
            // When CaseOptimizationOper.IsAllowed is true, CIV_NOW_LANDFLOWGLOB is used as the
            // current-step source in place of the derived table above, and the switch is logged.
            if (CaseOptimizationOper.IsAllowed)
            {
                landflowglob = "CIV_NOW_LANDFLOWGLOB";
                Logger.Append(DateTime.Now, "CIV_NOW_LANDFLOWGLOB", "TelnoDex", 1.0, "", "查询速率优化", DBTool.GetClientIP());
            }
            // "hash" becomes the SQL Server join hint in "inner hash join" on 工单流程状态表. When
            // hashQuery is false, the join is a plain inner join.
            string hin = hashQuery ? "hash" : "";

            // The union T is joined to the case status, the current workflow step, the flow, the
            // node and the config tables. All of these are inner joins, so a case missing any of
            // those rows is left out. Only FLOW_USERS is a left join, which keeps cases whose
            // 承办人ID has no user and leaves 承办人 null.
            querySql = string.Format(
@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,caseJoin.更新状态 as 工单当前状态,
            nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
            from ({0}) T
            inner {1} join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称
            join {2} landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", querySql, hin, landflowglob);

            // Wrapping the query as mainTable lets the filters below use the result's column names
            // directly, whether or not the 关注 column is added.
            if (string.IsNullOrWhiteSpace(userId))
            {
                querySql = string.Format("select mainTable.* from ({0}) mainTable ", querySql);
            }
            else
            {
                // 关注 is 1 when the given user has a row for this work order in 工单用户关注表, and 0
                // otherwise.
                querySql = string.Format("select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", querySql, EscapeSqlLiteral(userId));
            }
            // Null is kept together with any value other than 1, so rows in tables whose 是否删除
            // column was just added, or was never set, still appear.
            querySql += " where (是否删除 is null or 是否删除 <> 1) ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                //处理站点
                string[] strStation = station.Split(',');
                List<string> condition = new List<string>();
                for (int mIndex = 0; mIndex < strStation.Length; mIndex++)
                {
                    // Each station is a substring match, and the conditions are joined with "or"
                    // inside one pair of parentheses. For example, "A,B" gives ( 处理站点 like '%A%'
                    // or 处理站点 like '%B%' ).
                    condition.Add(" 处理站点 like '%" + EscapeSqlLiteral(strStation[mIndex]) + "%' ");
                }
                querySql += " and (" + string.Join("or", condition) + ")";
            }
            //事件状态
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                querySql += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }
            //关键字过滤
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = EscapeSqlLiteral(eventInfo.Trim());
                // The keyword is trimmed once and then searched as a substring in the fixed text
                // columns and in every 摘要 column. The parenthesis opened here is closed after the
                // summary loop.
                querySql += string.Format(@" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);

                string mEventSummaryField = "";
                for (int sumaryIndex = 0; sumaryIndex < maxColumn; sumaryIndex++)
                {
                    mEventSummaryField += string.Format(@" or 摘要{0} like '%{1}%'", sumaryIndex, eventInfo);
                }

                querySql += mEventSummaryField + ")";
            }

            //上报时间查询
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime minTime = new DateTime();
                // If dateFrom does not parse, TryParse leaves minTime at DateTime.MinValue, so the
                // lower bound has no effect. Parsing runs under the thread's current culture, and
                // only the later formatting of both bounds into the SQL uses zh-CN.
                DateTime.TryParse(dateFrom, out minTime);
                // This changes the culture of the calling thread for the rest of its work, not
                // just for this method.
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("zh-CN");


                DateTime maxTime = ToolMethod.GetRightDateTo(dateTo);

                querySql += string.Format(" and 承办时间 >= '{0}' and 承办时间 <= '{1}'", minTime, maxTime);
            }

            //事件上报时间查询
            if (!string.IsNullOrEmpty(reporDateFrom) && !string.IsNullOrEmpty(reporDateTo))
            {
                DateTime minTime = new DateTime();
                DateTime.TryParse(reporDateFrom, out minTime);
                Thread.CurrentThread.CurrentCulture = CultureInfo.CreateSpecificCulture("zh-CN");


                DateTime maxTime = ToolMethod.GetRightDateTo(reporDateTo);

                querySql += string.Format(" and 上报时间 >= '{0}' and 上报时间 <= '{1}'", minTime, maxTime);
            }

            if (!string.IsNullOrWhiteSpace(operType))
            {
                querySql += string.Format(" and 操作类型='{0}'", EscapeSqlLiteral(operType));
            }


            // This filters on the 流程名称 of the joined FLOWCTRLTBL row. The earlier flowName filter
            // only chose which event configurations feed the union.
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                querySql += string.Format(" and 流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }

            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                querySql += string.Format(" and 节点名称 in ({0})", string.Join(",", flowNodeName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlLiteral(a)))));
            }

            if (!string.IsNullOrWhiteSpace(caseState))
            {
                // Each comma-separated case state goes through DBTool.ToInt and is written
                // unquoted into an IN list on 是否结束.
                querySql += string.Format(" and 是否结束 in ({0})", string.Join(",", caseState.Split(',').Select(a => DBTool.ToInt(a))));
            }

            // Both type and GJlength are needed for a diameter filter. At 500, the raw 管径1 text is
            // used, because DN500 and DN500以上 both give 管径 '500'. For example, ">" with 500 keeps
            // only 'DN500以上', and "<=" keeps 'DN500' or 管径 < 500.
            if (!string.IsNullOrWhiteSpace(type) && !string.IsNullOrWhiteSpace(GJlength))
            {
                if (DBTool.ToInt(GJlength) == 500 && type == ">")
                {
                    querySql += string.Format(" and 管径1 = 'DN500以上' ", type, GJlength);
                }
                else if (DBTool.ToInt(GJlength) == 500 && type == ">=")
                {
                    querySql += string.Format(" and (管径1 = 'DN500以上' or  管径 = 500) ", type, GJlength);
                }
                else if (DBTool.ToInt(GJlength) == 500 && type == "=")
                {
                    querySql += string.Format(" and 管径1 = 'DN500' ", type, GJlength);
                }
                else if (DBTool.ToInt(GJlength) == 500 && type == "<=")
                {
                    querySql += string.Format(" and (管径1 = 'DN500' or  管径 < 500) ", type, GJlength);
                }
                else if (new[] { ">", ">=", "=", "<=", "<", "<>" }.Contains(type))
                {
                    querySql += string.Format(" and 管径 {0} {1}", type, DBTool.ToInt(GJlength));
                }
            }

            // Only SQL text is returned. No query over the work orders themselves runs here,
            // although the configuration lookups and any column additions above have already been
            // executed.
            return querySql;

        }
    }
}
