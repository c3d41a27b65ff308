/*
 * Builds and runs the dynamic SQL behind the event work box, both for a paged event list and for
 * per-state counts. GetEventBoxSqlMain reads the event configuration table and writes one UNION
 * ALL branch per configured event over that event's own main table. It pads the summary columns to
 * a common count and adds user-station, state, text, name, reporter and date filters.
 * GetEventBoxSql wraps that query with optional paging and a join that adds current handler text.
 * GetEventBoxWithPaging counts with the unpaged query, runs the paged one and maps rows to
 * EventModel, with EscapeSqlValue doubling quotes in spliced values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.SqlClient;
using TelnoDex;
using Robot;
using CityServer.Lawer;

namespace CityServer.GARRENIX
{
    /// <summary>
    /// Has no fields; each call builds its SQL from its arguments and goes through
    /// DatabaseHelper.Instance.
    /// </summary>
    public class EventManageOper
    {
        /// <summary>
        /// 获取事件工作栏事件数据
        /// </summary>
        /// <param name="pageSize">分页的单页大小</param>
        /// <param name="pageNum">分页的页码</param>
        /// <param name="sortFields">排序的字段</param>
        /// <param name="direction">排序的方向，asc表示升序，desc表示降序</param>
        /// <param name="userID">用户登录ID</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件相关信息，同时和事件编号，上报站点，承办站点，上报人名称关联查询，最单一个参数进行模糊查询</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">上报或更新起始时间</param>
        /// <param name="dateTo">上报或更新结束时间</param>
        /// <param name="sysType">所在的系统(工程管理，巡检系统，业务系统)</param>
        /// <param name="timeType">时间类型(上报时间，更新时间)</param>
        /// <param name="area">所属区域</param>
        /// <param name="totalNum">返回的工单的全部数量</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误信息</param>
        /// <returns></returns>
        public List<EventModel> GetEventBoxWithPaging(int pageSize, int pageNum, string sortFields, string direction,
                                                      string userID, string businessType, string eventState,
                                                      string eventName, string eventInfo, string reportDepart,
                                                      string reporter, string dateFrom, string dateTo, string area,
                                                      string sysType, string timeType,
                                                      out int totalNum, out string statusCode,
                                                      out string errMsg)
        {
            // Starts as success; each failure path below overwrites both out values.
            errMsg = "";
            statusCode = "0000";
            List<EventModel> returnEvents = new List<EventModel>();
            string sql = "";
            totalNum = 0;
            // An empty event name is rejected before any SQL is built, so callers must name at
            // least one event type; this path returns an empty list rather than null.
            if (string.IsNullOrWhiteSpace(eventName))
            {
                statusCode = "EX1001";
                errMsg = "参数有误请检查！";
                return returnEvents;
            }
            
            // Paging applies only when size, page and sort field are all given; otherwise the
            // unpaged query returns every matching row. REST applies the same test before it
            // reports page data.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Row numbers are 1-based: pageSize 20 and pageNum 3 give startNum 41 and endNum
                // 61, and GetPagedQuerySql2 decides how the end bound is used.
                int startNum = pageSize * (pageNum - 1) + 1;
                int endNum = pageSize * pageNum + 1;
                sql = GetEventBoxSql(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter,
                                timeType, dateFrom, dateTo, "", area, sortFields, startNum, endNum, direction);
            }
            else
            {
                sql = GetEventBoxSql(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter,
                                timeType, dateFrom, dateTo, "", area, "", 0, 0, "");
            }

            string mainSql = ""; 
            // The unpaged main query is built again on its own so the total count covers all
            // pages, not just the current one.
            mainSql = GetEventBoxSqlMain(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter,
                                          dateFrom, dateTo, "", area, timeType);
            // An empty main query means no configuration row matched the business type and system
            // filters, which is reported as a missing dispatch permission with a null result.
            if (string.IsNullOrWhiteSpace(mainSql))
            {
                //是hardcode,不能随便改动 begin
                statusCode = "1004";
                errMsg = "EX1004：该用户没有调度事件的权限，请通知管理员配置";
                //end
                return null;
            }
            //查询总的工单数量支持分页
            totalNum = DatabaseHelper.Instance.GetRecordCount(mainSql, ref errMsg);
            
            // errMsg is passed by ref to both the count call and this one, so any text either
            // leaves in it makes the check below fail.
            var table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);            
            if (table == null || errMsg != "")
            {
                //是hardcode,不能随便改动 begin
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                //end
                return null;
            }
            // Column names read here come from GetEventBoxSqlMain's branches, its configuration
            // join and the handler join in GetEventBoxSql; renaming one there breaks the matching
            // read.
            for (int i = 0; i < table.Rows.Count; ++i)
            {
                EventModel eventModel = new EventModel();
                eventModel.ID = DBTool.ToInt(table.Rows[i]["ID"]);
                eventModel.EventName = table.Rows[i]["事件名称"].ToString();
                eventModel.EventCode = table.Rows[i]["事件编号"].ToString();
                eventModel.EventState = table.Rows[i]["事件状态"].ToString();
                eventModel.ReporterName = table.Rows[i]["上报人名称"].ToString();
                eventModel.ReporterDepart = table.Rows[i]["上报人部门"].ToString();
                eventModel.ReportStation = table.Rows[i]["上报站点"].ToString();
                eventModel.DealStation = table.Rows[i]["处理站点"].ToString();
                eventModel.DealInfo = table.Rows[i]["承办人信息"].ToString();
                eventModel.BizCode = table.Rows[i]["业务编码"].ToString();
                eventModel.BusinessType = table.Rows[i]["业务类型"].ToString();
                eventModel.EventMainTable = table.Rows[i]["事件主表"].ToString();
                eventModel.FieldGroup = table.Rows[i]["字段集"].ToString();
                eventModel.SummaryField = table.Rows[i]["摘要字段"].ToString();
                eventModel.EventEditField = table.Rows[i]["编辑字段集"].ToString();
                eventModel.IsCreate = table.Rows[i]["是否发起"].ToString();
                eventModel.IsReport = table.Rows[i]["是否上报"].ToString();
                eventModel.UpdateState = table.Rows[i]["更新状态"].ToString().Trim(new char[] { ',' });
                eventModel.UpdateTime = DBTool.ToDateString(table.Rows[i]["更新时间"]);
                eventModel.ReportTime = DBTool.ToDateString(table.Rows[i]["上报时间"]);
                eventModel.XY = DBTool.ToString(table.Rows[i]["坐标位置"]);
                eventModel.GeoPath = Convert.ToString(table.Rows[i]["路径位置"]);
                eventModel.GeoArea = Convert.ToString(table.Rows[i]["区域位置"]);
                // XY is kept only when it splits into exactly two comma parts: "12.5,30.1" stays,
                // while an empty string (one part) or a three-part value is cleared.
                if (eventModel.XY.Split(',').Length != 2)
                {
                    eventModel.XY = "";
                }

                // The first entry of the summary-field list for this business type and event
                // supplies the labels, and label j is paired with column 摘要j produced by
                // GetEventBoxSqlMain.
                string[] arr = EventMethod.GetSummaryFieldName(eventModel.BusinessType, eventModel.EventName, "")[0].Split(',');
                for (int j = 0; j < arr.Length; ++j)
                {
                    // Summary joins the values with commas and SummaryDetail joins label：value
                    // pairs; with labels a,b and values 1,2, Summary becomes "1,2" after the trim
                    // below.
                    eventModel.Summary += table.Rows[i]["摘要" + j].ToString() + ",";
                    eventModel.SummaryDetail += arr[j] + "：" + table.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                eventModel.Summary = eventModel.Summary.Trim(new char[] { ',' });
                // Each label/value pair ends with "&emsp;", which is six characters, so a
                // six-character tail from the last '&' is that trailing separator and is removed.
                int lastAndIndex = eventModel.SummaryDetail.Trim().LastIndexOf('&');
                if (lastAndIndex >= 0 && eventModel.SummaryDetail.Trim().Substring(lastAndIndex).Length == 6)//如果最后一个&然后为六的倍数，表示多出了空格，需要去掉
                {
                    eventModel.SummaryDetail = eventModel.SummaryDetail.Remove(lastAndIndex).Trim();
                }
                eventModel.RelateEvents = DBTool.ToString(table.Rows[i]["关联事件"]);
                eventModel.RelateFields = DBTool.ToString(table.Rows[i]["关联字段集"]);
                //是否置顶
                eventModel.IsStick = DBTool.ToInt(table.Rows[i]["是否置顶"]);
                // One extra count query runs per row; a non-zero count means this event is
                // recorded as a child in the association table.
                eventModel.RelateParentEvent = DBTool.ToString(GetParentEvent(eventModel.EventCode, eventModel.EventName));
                returnEvents.Add(eventModel);
            }

            // Reset here so a successful read always reports 0000 with an empty message.
            statusCode = "0000";
            errMsg = "";
            return returnEvents;
        }
        
        /// <summary>
        /// 判断当工单有关联上级工单时候隐藏操作按钮，没有关联是显示基本的操作按钮
        /// </summary>
        public int GetParentEvent(string eventCode,string eventName)
        {
            // Matches on both child name and child code, each quote-escaped before splicing.
            string strSql = string.Format("select count(*) num from dbo.工单事件关联表 where 子事件名称 = '{0}' and 子事件编号 = '{1}'"
                                    ,EscapeSqlValue(eventName),EscapeSqlValue(eventCode));
            object obj = DatabaseHelper.Instance.ExecuteScalar(strSql);
            int num = 0;
            // A scalar that does not parse as an integer leaves num at 0, which reads as no parent
            // link.
            int.TryParse(obj.ToString(),out num);
            return num;
        }        
        /// <summary>
        /// 获取应急工作栏事件数据的查询语句
        /// </summary>
        /// <param name="userID">用户登录ID</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件相关信息，同时和事件编号，上报站点，承办站点，上报人名称关联查询，最单一个参数进行模糊查询</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="timeType">时间类型(上报时间，更新时间)</param>
        /// <param name="dateFrom">上报或更新起始时间</param>
        /// <param name="dateTo">上报或更新结束时间</param>
        /// <param name="sysType">所在的系统(工程管理，巡检系统，业务系统)</param>
        /// <param name="excludeStates">排除的状态</param>
        /// <param name="area">所属区域</param>
        /// <param name="sortFields">排序的字段</param>
        /// <param name="nStartNum">分页的起始行</param>
        /// <param name="nEndNum">分页的结束行</param>
        /// <param name="direction">排序的方向，asc表示升序，desc表示降序</param>
        /// <returns></returns>
        public static string GetEventBoxSql(string userID, string sysType = "业务系统",
                                            string businessType = "", string eventState = "",
                                            string eventName = "", string eventInfo = "", string reportDepart = "",
                                            string reporter = "", string timeType = "", string dateFrom = "",
                                            string dateTo = "", string excludeStates = "", string area = "",
                                            string sortFields = "", int nStartNum = 0, int nEndNum = 0, string direction = "")
        {
            //主体的关于时间的部分和工单的状态信息
            string mainSql = GetEventBoxSqlMain(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter,
                                           dateFrom, dateTo, excludeStates, area, timeType);
            //需要排序和分页时候按照编号进行排序
            if (nStartNum > 0 && nEndNum > 0)
            {
                // The sort text may hold only word characters, whitespace, commas, dots and square
                // brackets, because it is spliced into the SQL as written. Anything else, or an
                // empty or null value, falls back to ID.
                if (!Regex.IsMatch(sortFields ?? "", @"^[\w\s,\.\[\]]+$"))
                {
                    sortFields = "ID";
                }
                // Stuck events sort first, with a null flag counted as 0, ahead of the caller's
                // fields: "上报时间" becomes "isnull(是否置顶,0) desc,上报时间".
                sortFields = "isnull(是否置顶,0) desc," + sortFields;
                // Only the exact string "desc" asks for descending order; any other value, "DESC"
                // included, passes false.
                mainSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(mainSql, sortFields, nStartNum, nEndNum, direction=="desc");
            }

            
            // The left join adds 承办人信息 per event code, also exposed as 处理人信息, and keeps events
            // with no open workflow, whose handler columns come back null. FOR XML PATH('') does
            // the concatenation over cases with 是否结束 = 0. It emits one "流程名称： handlers； " segment
            // per process name, where handlers are that process's 承办人 joined by spaces and
            // right-trimmed, so process A with x and y gives "A： x y； ".
            string sql = string.Format("select mainTable.*,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息 from ({0}) mainTable left join ({1}) undertakemen on mainTable.事件编号 = undertakemen.事件编号",
                                        mainSql,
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
            return sql;
        }

        /// <summary>
        /// 获取应急工作栏事件数据的查询语句
        /// </summary>
        /// <param name="userID">用户登录ID</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件相关信息，同时和事件编号，上报站点，承办站点，上报人名称关联查询，最单一个参数进行模糊查询</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="timeType">时间类型(上报时间，更新时间)</param>
        /// <param name="dateFrom">上报或更新起始时间</param>
        /// <param name="dateTo">上报或更新结束时间</param>
        /// <param name="sysType">所在的系统(工程管理，巡检系统，业务系统)</param>
        /// <param name="excludeStates">排除的状态</param>
        /// <param name="area">所属区域</param>
        /// <returns></returns>
        public static string GetEventBoxSqlMain(string userID, string sysType = "业务系统", string businessType = "", string eventState = "",
                                                string eventName = "", string eventInfo = "", string reportDepart = "",
                                                string reporter = "", string dateFrom = "", string dateTo = "",
                                                string excludeStates = "", string area = "", string timeType = "")
        {
            //查询这个业务类型下面所有的事件和事件主表的名称以及站点进来，然后生成SQL语句形式为
            //select t1.事件名称 as 事件类型, t1.事件编号, t2.** as 摘要1, t2.**as 摘要2 , t2.是否置顶 ... from 工单事件配置表 t1
            //join 环境卫生业务 t2  on t1.事件编号=t2.事件编号 --业务类型相同
            //where  t1.是否上报=1  --而且可以上报
            //current user in (处理站点)  --只是查询到自己的处理站点内容
            string tableSql = @"select distinct t.* 
                            from 工单事件配置表 t where (t.是否发起 = 0 or t.是否发起 = 2) and t.是否上报 = 1 ";
            //拼接业务类型查询
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // businessType is a comma list turned into a quoted IN list, so "a,b" becomes in
                // ('a','b'), with each item quote-escaped.
                tableSql += " and t.业务类型 in (" + string.Join(",", businessType.Split(new char[] { ',' }).Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ") ";
            }

            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // The permission column is matched on a comma-prefixed name. 业务系统 and 巡检系统 add the
                // same filter, which drops events marked for 工程管理. 工程管理 and any other value keep
                // only events whose permission contains that name.
                switch (sysType)
                {
                    case "业务系统":
                        //目前业务系统包含巡检系统
                        tableSql += " and t.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        tableSql += " and t.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        tableSql += string.Format(" and t.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        tableSql += string.Format(" and t.事件权限 like '%,{0}%'", EscapeSqlValue(sysType));
                        break;
                }
            }

            // This configuration query runs now and decides which main tables the returned SQL
            // reads; the returned SQL itself runs later in the caller.
            var tableList = DatabaseHelper.Instance.ExecuteDataTable(tableSql);
            // With no configured event, no union branch can be built, and the empty string is the
            // signal callers check for.
            if (tableList.Rows.Count < 1)
            {
                return "";
            }
            int nMaxSummaryNum = 0;     //摘要的最大数量
            foreach (DataRow dataRow in tableList.Rows)
            {
                // The widest summary list sets how many 摘要 columns every branch gets, since UNION
                // ALL needs equal column counts: lists "a,b" and "c,d,e" give 3.
                nMaxSummaryNum = Math.Max(dataRow["摘要字段"].ToString().Split(new char[] { ',' }).Length, nMaxSummaryNum);
            }

            // The {0} after 事件编号 is filled per branch with the optional path, area and
            // order-number columns, while the summary columns are appended after 是否删除.
            tableSql = "select ID, ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            List<string> listNoDeleteTables = new List<string>();
            for (int i = 0; i < tableList.Rows.Count; ++i)
            {
                DataRow dr = tableList.Rows[i];
                string[] summaryField = dr["摘要字段"].ToString().Split(new char[] { ',' });
                // Joining the field configuration to information_schema.columns yields the SQL
                // data type of each configured field that exists as a column of this main table.
                string s = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"].ToString());
                if (summaryField.Length > 0)
                {
                    // An empty 摘要字段 splits to one empty name and gives in (''), which matches no
                    // field.
                    s += string.Format(" and 字段名 in ({0})", string.Join(",", summaryField.Select(a => string.Format("'{0}'", a))));
                }
                var temp = DatabaseHelper.Instance.ExecuteDataTable(s);
                // Each branch emits exactly nMaxSummaryNum summary columns. A missing or empty
                // field name, or one not found among the typed columns, becomes an empty literal,
                // so with a maximum of 3 and fields "a,b" the branch yields a, b and ''.
                for (int n = 0; n < nMaxSummaryNum; ++n)
                {
                    bool isMatch = false;
                    if (summaryField.Length <= n || summaryField[n] == "")
                    {
                        tableSql += ",'' as 摘要" + n;
                        continue;
                    }
                    for (int m = 0; m < temp.Rows.Count; ++m)
                    {

                        if (temp.Rows[m]["字段名"].ToString().Equals(summaryField[n]))
                        {
                            // Date and datetime values use convert style 20 and read as yyyy-mm-dd
                            // hh:mi:ss text; other types use the default conversion.
                            if (temp.Rows[m]["DATA_TYPE"].ToString().Equals("datetime") || temp.Rows[m]["DATA_TYPE"].ToString().Equals("date"))
                            {
                                tableSql += ", convert(varchar(500)," + summaryField[n] + ",20) as 摘要" + n;
                            }
                            else
                            {
                                tableSql += ", convert(varchar(500)," + summaryField[n] + ") as 摘要" + n;
                            }
                            isMatch = true;
                            break;
                        }
                    }
                    if (!isMatch)
                    {
                        tableSql += ",'' as 摘要" + n;
                    }
                }
                string strField = "", strColumn = "";
                string[] arrFieldName = new string[] { "路径位置", "区域位置", "工单号" };
                foreach (var tmp in arrFieldName)
                {
                    // Each of the three optional columns is selected when the table has it and as
                    // an empty literal otherwise, which keeps every branch the same shape.
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(dr["事件主表"]), tmp, ref strField))
                    {
                        strColumn += "," + tmp;
                    }
                    else
                    {
                        strColumn += ",'' as " + tmp;
                    }
                }
                // Formatting the whole accumulated string fills the one open {0}, which comes from
                // the initial text or from the previous union header; earlier branches were filled
                // already.
                tableSql = string.Format(tableSql, strColumn);
                string isDelete = "";
                // Every branch selects 是否删除 and the final filter reads it, so main tables lacking
                // the column are collected here.
                if (!DatabaseHelper.Instance.ExistColumn(dr["事件主表"].ToString(), "是否删除", ref isDelete))
                {
                    listNoDeleteTables.Add(dr["事件主表"].ToString());
                }
                tableSql += " from " + dr["事件主表"].ToString() + " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                // The area filter applies only to events whose summary fields include 所属区域; the
                // value 空 selects rows with a null or empty area.
                if (!string.IsNullOrEmpty(area) && summaryField.Contains("所属区域"))
                {
                    if (area == "空")
                    {
                        tableSql += " AND (所属区域 IS NULL OR LEN(所属区域)=0)";
                    }
                    else
                    {
                        tableSql += " AND 所属区域='" + EscapeSqlValue(area) + "'";
                    }
                }
                // Stops after the last configuration row so no dangling union all is left; every
                // other row appends the next branch header with a fresh {0}.
                if (i + 1 >= tableList.Rows.Count)
                {
                    break;
                }
                tableSql += @" union all select ID, ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            }
            // The 是否删除 int column is added to the collected tables now, before the caller executes
            // the query.
            if (listNoDeleteTables.Count > 0)
            {
                string insertErr = "";
                DatabaseHelper.Instance.InsertColumn(listNoDeleteTables.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref insertErr);
            }

            // When the configuration table has no 关联事件 column, empty literals still supply the
            // 关联事件 and 关联字段集 columns that GetEventBoxWithPaging reads.
            string tbRelate = "'' as 关联事件,'' as 关联字段集";
            if (tableList.Columns.Contains("关联事件"))
            {
                tbRelate = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            // The union is wrapped as T and joined back to the configuration table by event name
            // to attach business code, type, main table and field sets. The where 1=1 lets every
            // later filter start with and.
            tableSql = @"select T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.编辑字段集 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,"+ tbRelate + @" 
                from (" + tableSql + @") T 
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称               
                where 1=1 ";

            // A user ID limits rows to that user's stations, each one a contains match on 处理站点
            // joined with or. A user with no stations gets 1=0 and sees nothing, and an empty user
            // ID adds no station filter at all.
            if (!string.IsNullOrWhiteSpace(userID))
            {
                string[] userGroups = FlowMethod.GetUserStationByUserID(userID).TrimStart(new char[] { ',' }).TrimEnd(new char[] { ',' }).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                List<string> lstUserStation = new List<string>();
                for (int i = 0; i < userGroups.Length; i++)
                {
                    //处理站点是经过组So需要包含匹配
                    lstUserStation.Add(" T.处理站点 like '%" + EscapeSqlValue(userGroups[i]) + "%' ");                    
                }
                if (lstUserStation.Count == 0)
                {
                    lstUserStation.Add(" 1=0 ");
                }
                tableSql += "and (" + string.Join("or", lstUserStation) + ")";
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // Same quoted IN-list form as businessType, applied to T.事件状态.
                tableSql += string.Format(" and T.事件状态 in ({0}) ", string.Join(",", eventState.Split(new char[] { ',' }).Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            // The trimmed text is searched as a substring in event code, reporter name, reporter
            // department and every 摘要 column, so each summary field is searchable too.
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                string eventInfoStr = @" and (T.事件编号 like '%{0}%' 
                                        or T.上报人名称 like '%{0}%' or T.上报人部门 like '%{0}%'";
                for (int i = 0; i < nMaxSummaryNum; ++i)
                {
                    eventInfoStr += " or 摘要" + i + " like '%{0}%'";
                }
                eventInfoStr += ")";
                tableSql += string.Format(eventInfoStr, EscapeSqlValue(eventInfo));
            }
            if (!string.IsNullOrEmpty(eventName))
            {
                tableSql += string.Format(" and T.事件名称 in ({0}) ", string.Join(",", eventName.Split(new char[] { ',' }).Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            if (!string.IsNullOrEmpty(reportDepart))
            {
                // Department and reporter must match exactly, unlike the substring search above.
                tableSql += string.Format(" and T.上报人部门 = '{0}'", EscapeSqlValue(reportDepart));
            }
            if (!string.IsNullOrEmpty(reporter))
            {
                tableSql += string.Format(" and T.上报人名称 = '{0}'", EscapeSqlValue(reporter));
            }

            //目前只能排除而不能选择查询某个范围内的事件
            if (!string.IsNullOrWhiteSpace(excludeStates))
            {
                //只有已处理，已结束和关闭的不在事件工作箱内显示
                tableSql += string.Format(" and T.事件状态 not in ({0}) ", string.Join(",", excludeStates.Split(new char[] { ',' }).Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            // Dates filter only when both ends are given. An unparsable dateFrom leaves
            // DateTime.MinValue, dateTo goes through ToolMethod.GetRightDateTo, and both are
            // written using the current culture's default DateTime text.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom;
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime dtTo = ToolMethod.GetRightDateTo(dateTo);
                // Only the exact value 上报时间 filters on report time; any other or empty timeType
                // filters on update time.
                if (timeType == "上报时间")
                {
                    tableSql += string.Format(" and T.上报时间 >= '{0}' and T.上报时间 <= '{1}'", dtFrom, dtTo);
                }
                else
                {
                    tableSql += string.Format(" and T.更新时间 >= '{0}' and T.更新时间 <= '{1}'", dtFrom, dtTo);
                }
            }

            // Rows flagged 1 are hidden, while null or any other value stays visible.
            tableSql += " and (T.是否删除 is null or T.是否删除 <> 1)";

            return tableSql;
        }

        ///专业化的工单数量统计接口实现
        /// <summary>
        /// 按状态分类统计的工单数量，只支持按照 7天  30天  60天  90天  365天 其他时间的统计
        /// 状态分类为:  已处理和未处理(目前未处理均指待处理)。已结束和关闭的数量不在总数里面显示
        /// </summary>
        /// <param name="userID">用户登录ID</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件相关信息，同时和事件编号，上报站点，承办站点，上报人名称关联查询，最单一个参数进行模糊查询</param>
        /// <param name="reportDepart">上报部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">上报或更新起始时间</param>
        /// <param name="dateTo">上报或更新结束时间</param>
        /// <param name="sysType">所在的系统(工程管理，巡检系统，业务系统)</param>
        /// <param name="excludeStates">排除的事件状态</param>
        /// <param name="timeType">时间类型(上报时间，更新时间)</param>
        /// <param name="area">所属区域</param>
        /// <param name="statusCode">返回状态码</param>
        /// <param name="errMsg">返回错误信息</param>
        /// <returns></returns>
        public List<TelnoDex.EventItemState> GetSpecialEventBoxStateNum(string userID, string businessType, string eventState,
                                                    string eventName, string eventInfo, string reportDepart,
                                                    string reporter, string dateFrom, string dateTo,
                                                    string sysType, string excludeStates, string area, string timeType,
                                                    out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // Counts come from EventMethod.GetStateNumBySql over the unpaged main query, with
            // eventState passed along too. Unlike the paged listing, an empty main query is not
            // checked here and is handed over as it is.
            List<TelnoDex.EventItemState> returnStates = EventMethod.GetStateNumBySql(GetEventBoxSqlMain(userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter,
                                          dateFrom, dateTo, excludeStates, area, timeType), eventState);

            // A null or empty state list is reported as 1004, and null is returned instead of an
            // empty list.
            if (returnStates == null || returnStates.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode + "：没有查到事件状态的数量";
                return null;
            }

            return returnStates;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        internal static string EscapeSqlValue(string value)
        {
            // Doubling single quotes keeps a value inside its SQL string literal, so it's becomes
            // it''s; null is returned unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

    }
}
