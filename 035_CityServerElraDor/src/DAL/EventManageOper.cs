/*
 * Builds and runs the event overview queries. GetEventOverviewSqlMain reads matching rows from
 * 工单事件配置表, then builds one SELECT per configured event over that event's main table, chains them
 * with UNION ALL, adds configuration columns and appends the caller's filters. GetEventOverviewSql
 * can page that query and then left-joins a text of open flow handlers for each event.
 * GetEventOverviewWithPaging runs a count and the data query, then maps each row to an EventItem
 * with its summary text. GetEventOverviewStateNum passes the same main SQL to
 * EventMethod.GetStateNumBySql. An empty main SQL string means no configuration row matched, and
 * callers treat that as a failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Collections.Concurrent;
using Robot;
using CityServer.Lawer;
using TelnoDex;

namespace CityServer.ElraDor.DAL
{
    public class EventManageOper
    {
        /// <summary>
        /// 查询事件配置信息(包括不同服务端的数据库)
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID"></param>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sameStation"></param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<EventItem> GetEventOverviewWithPaging(int pageSize, int pageNum, string sortFields, string direction,
                                string userID, string station, string businessType, string eventState,
                                string eventName, string eventInfo, string reportDepart, string reporter,
                                string dateFrom, string dateTo, string sameStation, string sysType, string phone,
                                out int totalNum, out string statusCode, out string errMsg)
        {
            // totalNum is set first so that it is 0 on the early 1003 return; statusCode and
            // errMsg get their final values on each return path.
            totalNum = 0;
            string strSql = "";
            //根据统计配置得到工单统计查询的SQL
            strSql = GetEventOverviewSqlMain(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter,
                dateFrom, dateTo, sameStation, phone);

            // GetEventOverviewSqlMain returns "" only when the configuration query gives no rows,
            // for example when businessType, eventName or sysType match no configured event.
            if (string.IsNullOrWhiteSpace(strSql))
            {
                statusCode = "1003";
                errMsg = "EX" + statusCode + ":获取事件列表失败，可能需要配置事件权限，请联系DBA";
                //返回相应的json
                return null;
            }

            //总记录数,原始查询和总记录数采用同一OtherSql
            totalNum = DatabaseHelper.Instance.GetRecordCount(strSql, out errMsg);

            //根据前台传递的参数是否分页，构建不同的sql语句
            DataTable dt;

            // Paging needs all three conditions: a positive size, a positive page number and a
            // non-blank sort field. Otherwise every matching row is returned.
            // REST.GetEventOverviewWithPaging checks the same condition before it fills in the
            // page index and total.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                //分页
                int startNum = pageSize * (pageNum - 1) + 1;
                int endNum = pageSize * pageNum + 1;
                // GetEventOverviewSql builds the main SQL again itself, so the configuration
                // lookup and the column checks run a second time here.
                strSql = GetEventOverviewSql(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter,
                dateFrom, dateTo, sameStation, phone, sortFields, startNum, endNum, direction);
            }
            else
            {
                //不分页
                strSql = GetEventOverviewSql(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter,
                dateFrom, dateTo, sameStation, phone);
            }
            // A null table or any non-empty errMsg is reported as failure 1004 with a fixed
            // message.
            dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + ":获取事件列表失败，可能需要更新数据库，请联系DBA";
                //返回相应的json
                return null;
            }

            //转换为实体对象
            List<EventItem> eventItems = new List<EventItem>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                EventItem item = new EventItem();
                // These column names are the aliases produced by GetEventOverviewSqlMain and
                // GetEventOverviewSql. Renaming a column on either side breaks this mapping,
                // because DataRow indexing by an unknown column name throws.
                item.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                item.EventName = dt.Rows[i]["事件名称"].ToString();
                item.EventCode = dt.Rows[i]["事件编号"].ToString();
                item.IsRelatedCase = TelnoDex.EventMethod.GetEventRelatedCaseFlag(item.EventCode);
                item.EventState = dt.Rows[i]["事件状态"].ToString();
                item.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                item.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                // Trim(',') removes only leading and trailing commas, so ",S1,S2," becomes
                // "S1,S2". The stored form with surrounding commas is what the same-station filter
                // LIKE '%,s,%' matches against.
                item.ReportStation = dt.Rows[i]["上报站点"].ToString().Trim(',');
                item.DealStation = dt.Rows[i]["处理站点"].ToString();
                item.DealInfo = dt.Rows[i]["承办人信息"].ToString();
                item.BizCode = dt.Rows[i]["业务编码"].ToString();
                item.BusinessType = dt.Rows[i]["业务类型"].ToString();
                item.EventMainTable = dt.Rows[i]["事件主表"].ToString();
                item.FieldGroup = dt.Rows[i]["字段集"].ToString();
                item.SummaryField = dt.Rows[i]["摘要字段"].ToString();
                item.IsCreate = dt.Rows[i]["是否发起"].ToString();
                item.IsReport = dt.Rows[i]["是否上报"].ToString();
                item.UpdateState = dt.Rows[i]["更新状态"].ToString().Trim(',');
                item.XY = dt.Rows[i]["坐标位置"].ToString().Trim(',');
                // XY is kept only if it contains "rings" or splits into exactly two parts. For
                // example, "120.1,30.2" stays, while "120.1" or "1,2,3" becomes "".
                if (!item.XY.Contains("rings") && (item.XY.Split(',')).Length != 2)
                    item.XY = "";
                item.UpdateTime = DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                item.ReportTime = DBTool.ToDateString(dt.Rows[i]["上报时间"]);
                item.RelateEvents = CityServer.Lawer.DBTool.ToString( dt.Rows[i]["关联事件"]);
                item.RelateFields = CityServer.Lawer.DBTool.ToString(dt.Rows[i]["关联字段集"]);
                // The display names are the first element returned by GetSummaryFieldName, split
                // on commas. Entry j is paired with column 摘要j, and the main SQL emits columns 摘要0
                // up to the largest summary count of any configured event.
                string[] arySummaryDisplay = TelnoDex.EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "")[0].Split(',');
                for (int j = 0; j < arySummaryDisplay.Length; j++)
                {
                    // Example: names "A,B" with values x and y build Summary "x,y," and
                    // SummaryDetail "A：x&emsp;B：y&emsp;". The trailing comma and separator are
                    // removed below.
                    item.Summary += dt.Rows[i]["摘要" + j].ToString() + ",";
                    item.SummaryDetail += arySummaryDisplay[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                item.Summary = item.Summary.Trim(',');
                // Continuing the example, the last '&' starts the final "&emsp;", and removing
                // from there gives "A：x&emsp;B：y".
                int index = item.SummaryDetail.Trim().LastIndexOf('&');
                // A trailing separator is exactly six characters ("&emsp;"), and only that one is
                // stripped from the detail text.
                if (index >= 0 && item.SummaryDetail.Trim().Substring(index).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(index).Trim();
                }
                eventItems.Add(item);
            }

            // "0000" with an empty message marks success, even when the list is empty.
            statusCode = "0000";
            errMsg = "";
            return eventItems;
        }

        /// <summary>
        /// 工单概览查询SQL语句(用于任务分发的查询和页面的逻辑分析)
        /// </summary>
        /// <param name="userID">当前用户ID</param>
        /// <param name="station">站点ID，可以有多个：用逗号分隔</param>
        /// <param name="businessType">业务类型，可以有多个：用逗号分隔</param>
        /// <param name="eventState">事件状态，可以有多个：用逗号分隔</param>
        /// <param name="eventInfo">事件概况检索相关信息</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">上报开始时间</param>
        /// <param name="dateTo">上报结束时间</param>
        /// <param name="sameStation">是否同站点</param>
        /// <param name="nStartNum">指定分页排序的开始记录数</param>
        /// <param name="nEndNum">指定分页排序的结束记录数</param>
        /// <returns>sql语句</returns>
        public static string GetEventOverviewSql(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "",
            string dateFrom = "", string dateTo = "", string sameStation = "", string phone = "", string sortFields = "", int nStartNum = 0, int nEndNum = 0, string direction = "")
        {
            //根据统计配置得到工单统计查询的SQL
            string strSql = GetEventOverviewSqlMain(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter,
                dateFrom, dateTo, sameStation, phone);

            //判断是否是分页
            if (nStartNum > 0 && nEndNum > 0)
            {
                // Pinned rows come first because a null 是否置顶 counts as 0 and the value is sorted
                // descending. The caller's fields follow, bracket-quoted: "上报时间 desc,ID" becomes
                // "isnull(是否置顶,0) desc,[上报时间] desc,[ID]". Only a direction of exactly "desc"
                // passes true to GetPagedQuerySql2.
                sortFields = "isnull(是否置顶,0) desc," + QuoteSortFields(sortFields);
                //如果大于0，则构建出分页语句
                strSql = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql,
                    sortFields, nStartNum, nEndNum, (direction == "desc" ? true : false));
            }

            //获取每个流程的承办人
            strSql = string.Format(@"select mainTable.*
                ,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息  
                from ({0}) mainTable left join ({1}) undertakemen
                on mainTable.事件编号 = undertakemen.事件编号", strSql,
                @"SELECT 事件编号,
                (SELECT 流程名称 +'： ' + rtrim(承办人) + '； '
                    FROM 
                        (SELECT 事件编号,流程名称,
                            (SELECT 承办人 + ' '
                            FROM 
                                (SELECT t2.事件编号,t3.流程名称, t3.承办人
                                FROM 工单流程状态表 t2
                                JOIN FLOWDOINGCASE t3
                                    ON t2.工单编号 = t3.案件编号
                                WHERE t2.是否结束 = 0) baseTable
                                WHERE baseTable1.事件编号 = baseTable.事件编号
                                        AND baseTable1.流程名称 = baseTable.流程名称 for xml path('')) 承办人
                                FROM 
                                    (SELECT t2.事件编号,t3.流程名称, t3.承办人
                                    FROM 工单流程状态表 t2
                                    JOIN FLOWDOINGCASE t3
                                        ON t2.工单编号 = t3.案件编号
                                    WHERE t2.是否结束 = 0) baseTable1
                                    WHERE 事件编号 != ''
                                            AND 流程名称 != ''
                                    GROUP BY  事件编号,流程名称 ) T
                                    WHERE 事件编号 = a.事件编号 for xml path('')) 承办人信息
                                FROM ( 
                                    (SELECT 事件编号,流程名称,
                                        (SELECT 承办人 + ' '
                                        FROM 
                                            (SELECT t2.事件编号,t3.流程名称,t3.承办人
                                            FROM 工单流程状态表 t2
                                            JOIN FLOWDOINGCASE t3
                                                ON t2.工单编号 = t3.案件编号
                                            WHERE t2.是否结束 = 0) baseTable
                                            WHERE baseTable1.事件编号 = baseTable.事件编号
                                                    AND baseTable1.流程名称 = baseTable.流程名称 for xml path('')) 承办人
                                            FROM 
                                                (SELECT t2.事件编号,t3.流程名称,t3.承办人
                                                FROM 工单流程状态表 t2
                                                JOIN FLOWDOINGCASE t3
                                                    ON t2.工单编号 = t3.案件编号
                                                WHERE t2.是否结束 = 0) baseTable1
                                                WHERE 事件编号 != ''
                                                        AND 流程名称 != ''
                                                GROUP BY  事件编号,流程名称 ) ) a
                                            GROUP BY  事件编号 ");
            // The returned query wraps the possibly paged query as mainTable. It left-joins text
            // built with FOR XML PATH('') from unfinished rows of 工单流程状态表 joined to FLOWDOINGCASE,
            // in the form "流程名称： handlers； " for each flow, with handlers separated by spaces. The
            // joined side is grouped by 事件编号, so the join adds columns without adding rows. Events
            // with no open flow get NULL, which the row mapping reads as "".
            return strSql;
        }

        /// <summary>
        /// 工单概览查询的主要SQL：得到所有工单列表
        /// </summary>
        /// <param name="userID">当前用户ID</param>
        /// <param name="station">站点ID，可以有多个：用逗号分隔</param>
        /// <param name="businessType">业务类型，可以有多个：用逗号分隔</param>
        /// <param name="eventState">事件状态，可以有多个：用逗号分隔</param>
        /// <param name="eventInfo">事件概况检索相关信息</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">上报开始时间</param>
        /// <param name="dateTo">上报结束时间</param>
        /// <param name="sameStation">是否同站点</param>
        /// <returns>sql语句</returns>
        public static string GetEventOverviewSqlMain(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "",
            string dateFrom = "", string dateTo = "", string sameStation = "", string phone = "")
        {
            //获取当前用户下能处理的工单所属业务类型
            string sql = "select t3.* " +
                      "from 工单事件配置表 t3" +
                      " where 1=1 ";
            // A phone number forces the event-name filter to 事件上报, replacing any eventName passed
            // in. Later the query also selects 用户电话 and filters on it.
            if (!string.IsNullOrWhiteSpace(phone))
            {
                eventName = "事件上报";
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Example: businessType "A,B" adds " and 业务类型 in ('A','B') " to the configuration
                // query.
                sql += " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                sql += string.Format(" and 事件名称 in ({0}) "
                    , string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            // 业务系统 and 巡检系统 drop configurations whose 事件权限 contains ",工程管理". 工程管理 and any other
            // value keep only configurations whose 事件权限 contains ",value". A blank sysType adds no
            // condition.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        sql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", EscapeSql(sysType));
                        break;
                }
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows.Count == 0)
            {
                // The empty string tells callers that nothing matched. GetEventOverviewWithPaging
                // turns it into error 1003.
                return "";
            }
            //1、获得最大的摘要字段数量
            int nIndex = 0;
            // Every UNION ALL branch must have the same columns, so nIndex is the largest number
            // of comma parts in any 摘要字段. Example: "a,b" and "c" give nIndex 2, and the second
            // event then emits '' as 摘要1. An empty 摘要字段 still splits into one element, so nIndex
            // is at least 1.
            foreach (DataRow dr in dt.Rows)
            {
                string[] aryTemp = dr["摘要字段"].ToString().Split(',');
                nIndex = Math.Max(aryTemp.Length, nIndex);
            }

            //2、构建sql
            sql = string.IsNullOrWhiteSpace(phone) ? "select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除" : "select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除,用户电话";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                //（1）先比较这些摘要字段是否为datetime时间类型，若是，则将它转换为年-月-日 时:分:秒 的格式字符串
                string[] ary_summary = dr["摘要字段"].ToString().Split(',');
                // Joining the field configuration with information_schema.columns gives the
                // DATA_TYPE of each summary field in this event's main table.
                string sql1 = string.Format(
                    @"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"].ToString());
                if (ary_summary.Length != 0)
                {
                    sql1 += string.Format(" and 字段名 in ({0})", string.Join(",", ary_summary.Select(a => string.Format("'{0}'", a))));
                }
                DataTable dt_summary = DatabaseHelper.Instance.ExecuteDataTable(sql1);
                for (int j = 0; j < nIndex; j++)
                {
                    #region 构造sql
                    bool bflag = false;
                    //（3）如果dr["摘要字段"]为空
                    if (ary_summary.Length <= j || ary_summary[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        //（4）摘要字段非空
                        //（4.1）循环dt_summary的记录，组合摘要语句
                        for (int m = 0; m < dt_summary.Rows.Count; m++)
                        {
                            if (dt_summary.Rows[m]["字段名"].ToString().Equals(ary_summary[j]))
                            {
                                // Date and datetime fields use CONVERT style 20, which gives text
                                // such as "2020-01-02 03:04:05". Other types are converted to
                                // varchar(500) without a style.
                                if (dt_summary.Rows[m]["DATA_TYPE"].ToString().Equals("datetime") || dt_summary.Rows[m]["DATA_TYPE"].ToString().Equals("date"))
                                    sql += ", convert(varchar(500)," + ary_summary[j] + ",20) as 摘要" + j;
                                else
                                    sql += ", convert(varchar(500)," + ary_summary[j] + ") as 摘要" + j;
                                bflag = true;
                                break;
                            }
                        }
                        //（4.2）若摘要名字段集中没有对应名称，用''替代
                        if (!bflag)
                            sql += ",'' as 摘要" + j;
                    }
                    #endregion
                }
                #region 是否存在路径位置字段，用''代替
                string strField = "";
                string[] aryCol = { "路径位置", "区域位置", "工单号" };
                string error = null;
                // Each of the three optional columns is selected if the main table has it.
                // Otherwise '' is selected under the same name, so all branches line up.
                foreach (string item in aryCol)
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(dr["事件主表"]), item, ref error))
                    {
                        strField += "," + item;
                    }
                    else
                    {
                        strField += ",'' as " + item;
                    }
                }
                // Only the newest branch still holds an unfilled {0}, because each earlier branch
                // was formatted in its own pass.
                sql = string.Format(sql, strField);
                #endregion
                // Each branch reads only the rows of its own configuration's 事件名称 from that
                // event's main table.
                sql += " from " + dr["事件主表"].ToString() + " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                // After the last configuration row the loop stops, so no trailing "union all" is
                // appended.
                if (i + 1 >= dt.Rows.Count)
                {
                    break;
                }

                if (string.IsNullOrWhiteSpace(phone))
                {
                    sql += @" union all select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
                }
                else
                {
                    sql += @" union all select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除,用户电话";
                }

            }
            // The 关联事件 and 关联字段集 columns come from the configuration table only when it has them.
            // Otherwise empty literals keep both names present for the EventItem mapping.
            string relateEvents = "'' as 关联事件,'' as 关联字段集";
            if (dt.Columns.Contains("关联事件"))
            {
                relateEvents = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            // The union becomes T and is joined to 工单事件配置表 on 事件名称 to add the business columns.
            // 事件状态2 is exposed again as 事件状态. Wrapping everything as newTable lets the filters
            // below use these aliases.
            sql = @"
                select * from (
                select
                T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报," + relateEvents + @"
                ,T.事件状态2 事件状态
                --,CASE WHEN(T.事件状态2 = '待处理' and T.更新时间 != T.上报时间) THEN '处理中' ELSE T.事件状态2 END as 事件状态
                from(" + sql + @") T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
            ) newTable ";

            // "where 1=1" lets every filter below start with " and".
            sql += " where 1=1 ";

            // With sameStation "1" and a userID, the stations come from GetStation and must appear
            // as ",s," inside 上报站点, and the station text itself is not used. Otherwise the station
            // text is matched against 处理站点 by substring: "S1,S2" gives " and ( 处理站点 like '%S1%' or
            // 处理站点 like '%S2%')".
            if (!string.IsNullOrWhiteSpace(station))
            {
                //用于出发起侧边栏使用，获得站点对应的工单
                if (!string.IsNullOrEmpty(sameStation) && sameStation == "1" && !string.IsNullOrEmpty(userID))
                {
                    CityServer.Lawer.Results<string> result_Station = TelnoDex.WorkFlowManageOper.GetStation(userID, "", "");
                    // If GetStation returns no stations, no station condition is added.
                    if (result_Station.getMe.Count > 0)
                    {
                        List<string> stations = new List<string>();
                        result_Station.getMe.ForEach(s => stations.Add("上报站点 LIKE '%," + s + ",%'"));
                        //上报站点同站点
                        sql += " AND (" + string.Join(" OR ", stations) + ")";
                    }
                }
                else
                {
                    sql += " and (";
                    for (int i = 0; i < station.Split(',').Length; i++)
                    {
                        sql += " 处理站点 like '%" + EscapeSql(station.Split(',')[i]) + "%'";
                        if (i + 1 == station.Split(',').Length)
                        {
                            break;
                        }
                        else
                        {
                            sql += " or";
                        }
                    }
                    sql += ")";
                }
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // This repeats the business-type filter of the configuration query, this time on
                // the joined 业务类型 column.
                sql += " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += " and 事件状态 in (" + string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                //构建匹配事件编号、上报人、摘要内容的sql语句
                eventInfo = eventInfo.Trim();
                string strSql = " and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'";
                // The same escaped text fills every {0}, so eventInfo is searched in the event
                // code, the reporter name and department, and every column from 摘要0 to
                // 摘要(nIndex-1).
                for (int j = 0; j < nIndex; j++)
                {
                    strSql += " or 摘要" + j + " like '%{0}%'";
                }
                strSql += ")";
                sql += string.Format(strSql, EscapeSql(eventInfo));
            }
            if (!string.IsNullOrEmpty(eventName))
            {
                // When a phone was given, eventName is already 事件上报 at this point.
                sql += " and 事件名称 in (" + string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }
            if (!string.IsNullOrEmpty(reportDepart))
            {
                sql += " and 上报人部门 in (" + string.Join(",", reportDepart.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ")";
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                sql += " and 上报人名称 = '" + EscapeSql(reporter) + "'";
            }
            // The date range applies only when both ends are given, and both bounds are inclusive.
            // A range with only one end adds no condition.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql += " and 上报时间 >= '" + EscapeSql(dateFrom) + "' and 上报时间 <= '" + EscapeSql(dateTo) + "'";
            }
            if (!string.IsNullOrEmpty(phone))
            {
                sql += " and 用户电话 like '%" + EscapeSql(phone) + "%'";
            }

            // Soft-deleted rows are left out, and a null 是否删除 counts as not deleted.
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            return sql;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote, so "a'b" becomes "a''b". A null value stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 将排序字段转换为带方括号的列名，保留字段后的 asc/desc
        /// </summary>
        private static string QuoteSortFields(string sortFields)
        {
            if (string.IsNullOrWhiteSpace(sortFields))
                return sortFields;
            // Example: "上报时间 DESC, [ID]" becomes "[上报时间] DESC,[ID]". Empty parts are dropped, an
            // existing pair of brackets is removed before quoting, the asc/desc suffix keeps its
            // case, and any ']' inside a name is doubled.
            return string.Join(",", sortFields.Split(',').Select(f => f.Trim()).Where(f => f != "").Select(f =>
            {
                string order = "";
                string lower = f.ToLowerInvariant();
                if (lower.EndsWith(" desc") || lower.EndsWith(" asc"))
                {
                    int k = f.LastIndexOf(' ');
                    order = f.Substring(k);
                    f = f.Substring(0, k).TrimEnd();
                }
                if (f.Length > 1 && f.StartsWith("[") && f.EndsWith("]"))
                    f = f.Substring(1, f.Length - 2);
                return "[" + f.Replace("]", "]]") + "]" + order;
            }));
        }

        /// <summary>
        /// 查询各种状态工单的数量
        /// </summary>
        /// <param name="station"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sameStation"></param>
        /// <returns>状态码，0000，表示成功，1004表示失败</returns>
        public List<EventItemState> GetEventOverviewStateNum(string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter,
            string dateFrom, string dateTo, string sameStation, string phone, out string statusCode, out string errMsg)
        {
            // Success values are set first and are replaced with 1004 when the result is null or
            // empty.
            statusCode = "0000";
            errMsg = "";
            // eventState is used twice: it filters the main SQL and is also passed to
            // GetStateNumBySql.
            List<EventItemState> result = EventMethod.GetStateNumBySql(GetEventOverviewSqlMain(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter,
                dateFrom, dateTo, sameStation, phone), eventState);
            if (result == null || result.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查到各种状态下事件的数量...";
                //返回相应的json
                return null;
            }
            return result;
        }
    }
}
