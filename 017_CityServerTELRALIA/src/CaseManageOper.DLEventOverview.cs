/*
 * Builds and runs paged list queries for event records and for work-order cases, then maps each
 * result row into a DLEventItem or CaseItem. For events, GetEventOverview asks
 * GetEventOverviewSqlMain1 for a filtered SQL text that unions one SELECT per configured event
 * main table. It counts that SQL, then runs it again through GetEventOverviewSql1, which adds
 * paging and a left join of current undertakers. Summary columns are emitted as 摘要0…摘要N-1 in every
 * union branch, and the mapping loops read them back by index. For cases, the count and data
 * queries run on two threads that share one CaseThreadMethod object, and the main thread joins
 * both before reading results. EscapeSql and QuoteSortFields prepare caller text before it is
 * spliced into SQL.
 */
using CityServer.TELRALIA.Model;
using Newtonsoft.Json.Linq;
using Robot;
using System;
using DBTool = CityServer.Lawer.DBTool;
using CityServer.Lawer;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.ServiceModel.Channels;
using System.Threading;
using TelnoDex;
using Peldavia_MapGISCitySvr_Edit;

namespace CityServer.TELRALIA
{
    /// <summary>
    /// 工单事件管理操作
    /// </summary>
    public partial class CaseManageOper
    {
        /// <summary>
        /// 获取事件概览，合并方法1
        /// </summary>
        /// <param name="condition">检索条件</param>
        /// <param name="pageSize"></param>
        /// <param name="pageNum"></param>
        /// <param name="sortFields"></param>
        /// <param name="direction"></param>
        /// <param name="userID">用户ID</param>
        /// <param name="station">站点</param>
        /// <param name="businessType">事件类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件编号和上报人名称模糊查询条件</param>
        /// <param name="reportDepart">上报人部门</param>
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">起始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="sameStation">是否同一站点</param>
        /// <param name="sysType">系统类型，业务系统和巡检系统</param>
        /// <param name="type">管径比较方式</param>
        /// <param name="gjlength">管径长度</param>
        /// <param name="totalNum"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<DLEventItem> GetEventOverview(string condition, int pageSize, int pageNum, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, string type, string gjlength, out int totalNum, out string statusCode, out string errMsg)
        {
            // Out parameters must be assigned on every return path, including the early return
            // below, so totalNum starts at zero.
            totalNum = 0;
            string sql = "";
            // An empty string comes back only when the event configuration query returned no rows,
            // for example when the sysType permission filter excludes every configuration. That
            // case is reported as error 1003.
            string sqlCont = GetEventOverviewSqlMain1(condition, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, type, gjlength);
            if (string.IsNullOrWhiteSpace(sqlCont))
            {
                statusCode = "1003";
                errMsg = "EX1003:获取事件列表失败，可能需要配置事件权限，请联系DBA";
                return null;
            }
            // The count runs on the unpaged filtered SQL, so totalNum covers every matching row,
            // not just the requested page; errMsg is overwritten by the data query below.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlCont, out errMsg);
            //页码处理判断
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Example: pageSize 20 and pageNum 3 give nStartNum 41 and nEndNum 61
                // (pageSize*pageNum+1); both bounds go to GetEventOverviewSql1, which pages only
                // when both are positive.
                int nStartNum = pageSize * (pageNum - 1) + 1;
                int nEndNum = pageSize * pageNum + 1;
                sql = GetEventOverviewSql1(condition, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, type, gjlength, sortFields, nStartNum, nEndNum, direction);
            }
            else
            {
                // Zeros and empty sort fields make GetEventOverviewSql1 skip paging, so every
                // matching row comes back in no defined order.
                sql = GetEventOverviewSql1(condition, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, type, gjlength, "", 0, 0, "");
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // A null table or any non-empty error text from the data query is treated as failure
            // and reported as 1004.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            List<DLEventItem> list = new List<DLEventItem>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DLEventItem item = new DLEventItem();
                // These column names must match the aliases produced by GetEventOverviewSqlMain1
                // and GetEventOverviewSql1; renaming an alias there makes these lookups throw.
                item.ID = DBTool.ToInt(dt.Rows[i]["ID"]);
                item.EventName = dt.Rows[i]["事件名称"].ToString();
                item.Condition = dt.Rows[i]["是否归属自来水"].ToString();
                item.EventCode = dt.Rows[i]["事件编号"].ToString();

                // This is one extra lookup per row, so its cost grows with the page size.
                item.IsRelatedCase = EventMethod.GetEventRelatedCaseFlag(item.EventCode);
                item.EventState = dt.Rows[i]["事件状态"].ToString();
                item.ReporterName = dt.Rows[i]["上报人名称"].ToString();
                item.ReporterDepart = dt.Rows[i]["上报人部门"].ToString();
                // Trim(',') removes only leading and trailing commas, e.g. ",站A,站B," becomes
                // "站A,站B".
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
                // A position is kept only if it is a geometry containing "rings" or exactly two
                // comma-separated parts. "120.1,30.2" is kept, while "120.1" or "1,2,3" is cleared
                // to an empty string.
                if ((!item.XY.Contains("rings")) && item.XY.Split(',').Length != 2)
                {
                    item.XY = "";
                }
                item.UpdateTime = DBTool.ToDateString(dt.Rows[i]["更新时间"]);
                item.ReportTime = DBTool.ToDateString(dt.Rows[i]["上报时间"]);

                //通用缀合摘要字段方法，摘要字段可以是多个字段，
                //在初始化事件配置表时，将字段用英文逗号","隔开，对应多个缀合摘要字段。
                string[] bufferArray = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "")[0].Split(',');

                // Position j reads alias 摘要j, so the configured name count must not exceed the
                // summary columns generated by GetEventOverviewSqlMain1. Example: names "地址,管径"
                // with values v0 and v1 give Summary "v0,v1," and SummaryDetail
                // "地址：v0&emsp;管径：v1&emsp;" before trimming.
                for (int j = 0; j < bufferArray.Length; j++)
                {
                    item.Summary += dt.Rows[i]["摘要" + j].ToString() + ",";
                    item.SummaryDetail += bufferArray[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }
                // This drops the separator added after the last value; it also drops commas at the
                // edges of the values themselves.
                item.Summary = item.Summary.Trim(',');

                //去掉缀合摘要字段最后多余的"&emsp;"
                int indexSummaryDetail = item.SummaryDetail.Trim().LastIndexOf('&');
                // "&emsp;" is six characters long, so a tail of exactly six characters starting at
                // the last '&' means the string ends with that separator, which is then removed.
                if (indexSummaryDetail >= 0 && item.SummaryDetail.Trim().Substring(indexSummaryDetail).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(indexSummaryDetail).Trim();
                }
                // DBTool.ToString is used here because these columns may be the '' placeholders
                // emitted when the configuration table lacks the relation columns.
                item.RelateEvents = DBTool.ToString(dt.Rows[i]["关联事件"]);
                item.RelateFields = DBTool.ToString(dt.Rows[i]["关联字段集"]);

                list.Add(item);
            }
            // Success sets code 0000 and clears any error text left over from the count and data
            // queries.
            statusCode = "0000";
            errMsg = "";
            return list;
        }
        /// <summary>
        /// Builds the full filtered SQL without paging or undertaker data, or returns "" when no
        /// event configuration matches. It runs one configuration query, plus one field-metadata
        /// query and column-existence checks per configured event.
        /// </summary>
        public static string GetEventOverviewSqlMain1(string condition = "", string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "", string type = "", string gjlength = "")
        {
            string sql = "";
            // "where 1=1" lets every optional filter below start with " and ".
            string sqlQuery = "select t3.* from 工单事件配置表 t3 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // A comma list becomes a quoted IN list, e.g. "供水,排水" becomes in ('供水','排水').
                sqlQuery += " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                sqlQuery += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventName.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            // Both 业务系统 and 巡检系统 exclude configurations whose 事件权限 contains ",工程管理". Any other
            // non-blank value, including 工程管理, keeps only configurations whose 事件权限 contains ","
            // followed by that value.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        sqlQuery += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        sqlQuery += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sqlQuery += string.Format(" and t3.事件权限 like '%,{0}%'", EscapeSql(sysType));
                        break;
                    default:
                        sqlQuery += string.Format(" and t3.事件权限 like '%,{0}%'", EscapeSql(sysType));
                        break;
                }
            }

            // Each configuration row drives one union branch below, reading its own main table and
            // event name.
            DataTable dtData = DatabaseHelper.Instance.ExecuteDataTable(sqlQuery);
            // An empty string tells callers there is nothing the user may list; GetEventOverview
            // turns this into error 1003.
            if (dtData == null || dtData.Rows.Count == 0)
            {
                return "";
            }
            //查找所有表的最大字段数目
            int nColumnsMax = 0;
            // nColumnsMax is the largest summary-name count across all configurations. Example:
            // "a,b" and "c,d,e" give 3, so every branch emits 摘要0 to 摘要2 and the union all columns
            // line up.
            foreach (DataRow dataRow in dtData.Rows)
            {
                //摘要中字段数目
                nColumnsMax = Math.Max(dataRow["摘要字段"].ToString().Split(',').Length, nColumnsMax);
            }
            // {0} is a placeholder for the optional columns filled in per branch. In this first
            // branch, 管径 takes up to three characters from the first digit, e.g. 'DN300' gives
            // '300', while 管径1 keeps the raw text.
            string baseSqlE = @"select ID,ID as 序号,是否归属自来水,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除, SUBSTRING(管径, PATINDEX('%[0-9]%', 管径), 3) AS 管径, 管径 AS 管径1";
            for (int i = 0; i < dtData.Rows.Count; i++)
            {
                //根据表存在的字段类型，确定摘要字段类型，日期类型按格式转换成字符串
                DataRow dr = dtData.Rows[i];
                //按照英文逗号切分摘要字段，并添加到SQL中。
                string[] csummaryAry = dr["摘要字段"].ToString().Split(',');
                // Joining the field configuration with information_schema.columns returns only
                // configured summary fields that really exist in the main table, together with
                // their DATA_TYPE.
                string SqlBufferE = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"].ToString());
                // Split always returns at least one element, so this filter is always added; an
                // empty summary setting becomes 字段名 in ('').
                if (csummaryAry.Length > 0)
                {
                    SqlBufferE += string.Format(" and 字段名 in ({0})", string.Join(",", csummaryAry.Select(a => string.Format("'{0}'", a))));
                }
                DataTable dtHave = DatabaseHelper.Instance.ExecuteDataTable(SqlBufferE);
                {
                    //获得字段类型，用来转换日期字段。
                    for (int j = 0; j < nColumnsMax; j++)
                    {
                        bool bHave = false;
                        // Positions beyond this event's own summary names, or blank names, are
                        // padded with '' so the branch still has nColumnsMax summary columns.
                        if (!(csummaryAry.Length > j) || csummaryAry[j] == "")
                        {
                            baseSqlE += ",'' as 摘要" + j;
                            continue;
                        }
                        for (int k = 0; k < dtHave.Rows.Count; k++)
                        {
                            if (dtHave.Rows[k]["字段名"].ToString().Equals(csummaryAry[j]))
                            {
                                // Date and datetime fields use SQL Server convert style 20
                                // (yyyy-mm-dd hh:mi:ss). Every other type is cast to varchar(500),
                                // so each summary column has one text type across all branches.
                                if (dtHave.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") ||
                                   dtHave.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    baseSqlE += ", convert(varchar(500)," + csummaryAry[j] + ",20) as 摘要" + j;
                                }
                                else
                                {
                                    baseSqlE += ", convert(varchar(500)," + csummaryAry[j] + ") as 摘要" + j;
                                }
                                bHave = true; break;
                            }
                        }
                        // A configured name that is missing from the table or from the field
                        // configuration yields an empty column instead of a SQL error.
                        if (!bHave) baseSqlE += ",'' as 摘要" + j;
                    }
                }
                //添加路径位置，区域位置，工单号
                string cols = "";
                // These optional columns are selected only when the main table has them; otherwise
                // '' placeholders keep every branch the same shape.
                string[] addCols = { "路径位置", "区域位置", "工单号" };
                string err = "";
                for (int j = 0; j < addCols.Length; j++)
                {
                    if (DatabaseHelper.Instance.ExistColumn(System.Convert.ToString(dr["事件主表"]), addCols[j], ref err))
                    {
                        cols += "," + addCols[j];
                    }
                    else
                    {
                        cols += ",'' as " + addCols[j];
                    }
                }
                // Formatting here consumes only the {0} of the branch just built, because each
                // union appended below brings a fresh {0} for the next iteration.
                baseSqlE = string.Format(baseSqlE, cols);
                // Each branch is limited to rows of its own event name, since several events can
                // share one main table.
                baseSqlE += " from " + dr["事件主表"].ToString() + " where 事件名称 = '" + dr["事件名称"].ToString() + "'";
                //不是最后一个表时，继续拼接下一个表的查询
                if (i + 1 >= dtData.Rows.Count)
                {
                    break;
                }
                // The next branch repeats the column list with its own placeholder; its summary
                // columns are appended by the next iteration.
                baseSqlE += " union all select ID,ID as 序号,是否归属自来水,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除, '' as 管径, '' as 管径1";
            }

            //获取关联事件
            string relateCols = "'' as 关联事件,'' as 关联字段集";
            // The relation columns are read only if the configuration table has them; otherwise
            // empty aliases keep the columns that GetEventOverview reads.
            if (dtData.Columns.Contains("关联事件"))
            {
                relateCols = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            // The union is wrapped as T and joined back to the configuration by event name to add
            // configuration columns and the 事件状态 alias. The outer newTable wrapper lets the
            // filters below refer to aliases such as 摘要0, 管径 and 事件状态.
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
                ,工单事件配置表.是否上报," + relateCols + @"
                ,T.事件状态2 事件状态
                --,CASE WHEN(T.事件状态2 = '待处理' and T.更新时间 != T.上报时间) THEN '处理中' ELSE T.事件状态2 END as 事件状态
                from(" + baseSqlE + @") T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
            ) newTable ";

            sql += " where 1=1 ";

            // With sameStation "1" and a userID, the stations returned for that user are matched
            // against 上报站点 and the station text itself is not used; if the user has no stations,
            // no filter is added. Otherwise the station list filters 处理站点.
            if (!string.IsNullOrWhiteSpace(station))
            {
                if (!string.IsNullOrEmpty(sameStation) && sameStation == "1" && !string.IsNullOrEmpty(userID))//同一站点
                {
                    Results<string> units = WorkFlowManageOper.GetStation(userID, "", "");
                    if (units.getMe.Count > 0)
                    {
                        List<string> stations = new List<string>();
                        // The comma-wrapped pattern matches a whole list entry, so 站A matches
                        // ",站A," but not ",站AB,".
                        units.getMe.ForEach(s => { stations.Add($"上报站点 LIKE '%,{EscapeSql(s)},%'"); });
                        sql += $" AND ({string.Join(" OR ", stations)})";
                    }
                }
                else
                {
                    sql += " and (";
                    // Example: station "A,B" appends " and ( 处理站点 like '%A%' or 处理站点 like '%B%')".
                    for (int i = 0; i < station.Split(',').Length; i++)
                    {
                        sql += " 处理站点 like '%" + EscapeSql(station.Split(',')[i]) + "%'";
                        if (i + 1 == station.Split(',').Length)
                        {
                            break;
                        }
                        sql += " or";
                    }
                    sql += ")";
                }
            }
            // This repeats the configuration-level filter, now on the joined 业务类型 column.
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                sql += " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += " and 事件状态 in (" + string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))) + ") ";
            }

            //模糊查询：事件编号、上报人名称、上报人部门及各摘要字段
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // Every {0} is filled by one Format call with the escaped text. With nColumnsMax
                // 2, the clause also tests 摘要0 and 摘要1.
                string strWhere = " and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'";
                for (int i = 0; i < nColumnsMax; i++)
                {
                    strWhere += " or 摘要" + i + " like '%{0}%'";
                }
                strWhere += ")";
                sql += string.Format(strWhere, EscapeSql(eventInfo));
            }
            if (!string.IsNullOrEmpty(eventName))
            {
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
            // This is a prefix match: the value must start with the given text.
            if (!string.IsNullOrEmpty(condition))
            {
                sql += " and 是否归属自来水 like '" + EscapeSql(condition) + "%'";
            }
            // The date range applies only when both ends are given; a single bound is ignored.
            // Both bounds are inclusive.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql += " and 上报时间 >= '" + EscapeSql(dateFrom) + "' and 上报时间 <= '" + EscapeSql(dateTo) + "'";
            }
            // gjlength goes through DBTool.ToInt. At 500, the operators >, >=, = and <= compare
            // the raw text in 管径1, partly combined with the numeric 管径. Every other value, and "<"
            // at 500, compares the extracted 管径 numerically, e.g. "<" with "300" gives " and 管径 <
            // 300".
            if (!string.IsNullOrWhiteSpace(type) && !string.IsNullOrWhiteSpace(gjlength))
            {
                if (DBTool.ToInt(gjlength) == 500 && type == ">")
                {
                    sql += string.Format(" and 管径1 = 'DN500以上' ");
                }
                else if (DBTool.ToInt(gjlength) == 500 && type == ">=")
                {
                    sql += string.Format(" and (管径1 = 'DN500以上' or  管径 = 500) ");
                }
                else if (DBTool.ToInt(gjlength) == 500 && type == "=")
                {
                    sql += string.Format(" and 管径1 = 'DN500' ");
                }
                else if (DBTool.ToInt(gjlength) == 500 && type == "<=")
                {
                    sql += string.Format(" and (管径1 = 'DN500' or  管径 < 500) ");
                }
                else if (new[] { ">", ">=", "=", "<", "<=", "<>", "!=" }.Contains(type))
                {
                    sql += string.Format(" and 管径 {0} {1}", type, DBTool.ToInt(gjlength));
                }
            }

            // Rows marked deleted are dropped, and a null 是否删除 counts as not deleted.
            sql += " and (是否删除 is null or 是否删除 <> 1)";
            return sql;
        }
        //使用过滤后的sql分页，并关联当前事件的承办人信息
        public static string GetEventOverviewSql1(string condition = "", string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "", string type = "", string gjlength = "", string sortFields = "", int nStartNum = 0, int nEndNum = 0, string direction = "")
        {
            // The configuration and metadata queries in GetEventOverviewSqlMain1 run again here,
            // so one GetEventOverview call runs them twice: once for the count and once for the
            // data.
            string sql = GetEventOverviewSqlMain1(condition, userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, type, gjlength);
            //分页
            if (nStartNum > 0 && nEndNum > 0)
            {
                // Pinned rows come first. Example: "上报时间 desc" becomes "isnull(是否置顶,0) desc,[上报时间]
                // desc", and direction "desc" is passed on as true.
                sortFields = "isnull(是否置顶,0) desc," + QuoteSortFields(sortFields);//按照置顶字段优先排序
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, nStartNum, nEndNum, direction == "desc");
            }
            // For each 事件编号 with unfinished work orders (是否结束 = 0), FOR XML PATH('') concatenates
            // per flow "流程名称： names； ", where the names are space-joined and right-trimmed, e.g.
            // "维修： U1 U2； ".
            string undertakerSql = @"SELECT 事件编号,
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
                                            GROUP BY  事件编号 ";
            // The left join keeps events that have no open work order, with a null 承办人信息; the same
            // value is also exposed as 处理人信息.
            sql = string.Format(@"select mainTable.*
                ,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息  
                from ({0}) mainTable left join ({1}) undertakemen
                on mainTable.事件编号 = undertakemen.事件编号", sql, undertakerSql);
            return sql;
        }

        /// <summary>
        /// 获取工单概览
        /// </summary>
        /// <param name="pageSize">页大小</param>
        /// <param name="pageIndex">页索引</param>
        /// <param name="sortFields">排序字段</param>
        /// <param name="direction">排序方向</param>
        /// <param name="userId">用户Id，为空表关注过滤无效</param>
        /// <param name="totalNum">总数量</param>
        /// <returns></returns>
        public List<CaseItem> GetCaseOverviewBoxWithPagingWXZL(int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId, string reporDateFrom, string reporDateTo, string type, string GJlength, out int totalNum, out string statusCode, out string errMsg)
        {
            // Out values default to success and are replaced only on the failure path below.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<CaseItem> list = new List<CaseItem>();
            // The returned SQL serves both as the count query and as the base of the paged data
            // query.
            string sqlCount = GetCaseOverviewBoxSqlV(sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName, flowNodeName, caseState, userId, reporDateFrom, reporDateTo, type,GJlength, true);
            // caseThread carries the two SQL texts in and the count and table out between the
            // threads.
            CaseThreadMethod caseThread = new CaseThreadMethod();
            caseThread.sqlCount = sqlCount;

            string sql = sqlCount;
            //页码处理判断
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Example: pageSize 10 and pageIndex 2 give bounds 11 and 21. Unlike the event
                // list, there is no pinned-first ordering. Without paging, the data SQL equals the
                // count SQL and returns all rows.
                int nStartNum = pageSize * (pageIndex - 1) + 1;
                int nEndNum = pageSize * pageIndex + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, QuoteSortFields(sortFields), nStartNum, nEndNum, direction == "desc");
            }

            caseThread.sqlDt = sql;

            //创建线程
            Thread countTh = new Thread(new ParameterizedThreadStart(caseThread.GetRecordCount));
            // The count and the data query run at the same time on separate threads, each filling
            // its own field of caseThread.
            countTh.Start(caseThread);

            Thread dtTh = new Thread(new ParameterizedThreadStart(caseThread.GetDataTable));
            dtTh.Start(caseThread);

            //主线程阻塞，等待子线程计算结果
            countTh.Join();
            // Both joins must finish before count and dt are read; otherwise either could still be
            // unset.
            dtTh.Join();
            totalNum = caseThread.count;
            DataTable dt = caseThread.dt;


            // A null table means the data query failed, and the method returns 1004 with no list.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // All case numbers on the page are collected so that delay information is fetched in
            // one batch and then filtered per row.
            List<string> approvalID = dt.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList();

            var lstDelayInfo = EventMethod.ApplyDelayQuery(approvalID);

            // Summary field names are cached per event name, so GetSummaryFieldName runs once for
            // each distinct event name in the page.
            Dictionary<string, List<string>> dicSummaryBuffer = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var DataRow = dt.Rows[i];
                CaseItem item = new CaseItem();
                item.CaseNo = DBTool.ToString(DataRow["工单编号"]);
                item.EventCode = DBTool.ToString(DataRow["事件编号"]);
                item.EventName = DBTool.ToString(DataRow["事件名称"]);
                item.IsOver = DBTool.ToString(DataRow["是否结束"]);
                item.EventState = DBTool.ToString(DataRow["事件状态"]);
                item.Station = DBTool.ToString(DataRow["处理站点"]);
                item.ReportTime = DBTool.ToDateString(DataRow["上报时间"]);
                item.ReporterName = DBTool.ToString(DataRow["上报人名称"]);
                item.ReporterDepart = DBTool.ToString(DataRow["上报人部门"]);
                item.XY = DBTool.ToString(DataRow["坐标位置"]);
                item.StepID = DBTool.ToString(DataRow["ID0"]);
                item.FlowName = DBTool.ToString(DataRow["流程名称"]);
                item.FlowID = DBTool.ToString(DataRow["流程ID"]);
                item.ActiveID = DBTool.ToString(DataRow["活动ID"]);
                if (!string.IsNullOrWhiteSpace(userId))
                {
                    // The 关注 column is read only when a userId is given; otherwise IsFav keeps its
                    // default.
                    item.IsFav = DBTool.ToInt(DataRow["关注"]);
                }
                item.NextNodeID = "0";
                item.ActiveName = DBTool.ToString(DataRow["节点名称"]);
                item.UnderTakeTime = DBTool.ToDateString(DataRow["承办时间"]);
                item.UnderTakeMan = DBTool.ToString(DataRow["承办人"]);
                item.Direction = DBTool.ToString(DataRow["移交方向"]);
                item.Opinion = DBTool.ToString(DataRow["承办意见"]);
                item.BusinessType = DBTool.ToString(DataRow["业务类型"]);
                item.caseState = DBTool.ToString(DataRow["工单当前状态"]);


                List<string> bw = new List<string>();
                if (!dicSummaryBuffer.ContainsKey(item.EventName))
                {
                    bw = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                    dicSummaryBuffer.Add(item.EventName, bw);
                }
                else
                {
                    bw = dicSummaryBuffer[item.EventName];
                }


                // Empty summary values are skipped, so no empty separators appear. Example: values
                // "X", "" and "Z" give "X — Z — ", which is trimmed below to "X — Z".
                string[] bufferArray = bw[0].Split(',');
                for (int j = 0; j < bufferArray.Length; j++)
                {
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + j].ToString()))
                    {
                        item.Summary += dt.Rows[i]["摘要" + j].ToString() + " — ";
                        item.SummaryDetail += bufferArray[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }
                // The "&emsp;" tail after the last detail entry is removed the same way as in the
                // event list.
                int indexSummaryDetail = item.SummaryDetail.Trim().LastIndexOf('&');
                if (indexSummaryDetail >= 0 && item.SummaryDetail.Trim().Substring(indexSummaryDetail).Length == 6)
                {
                    item.SummaryDetail = item.SummaryDetail.Remove(indexSummaryDetail).Trim();
                }

                // A tail of exactly one character starting at the last '—' means the string ends
                // with the separator, which is removed together with the surrounding spaces.
                indexSummaryDetail = item.Summary.Trim().LastIndexOf('—');
                if (indexSummaryDetail >= 0 && item.Summary.Trim().Substring(indexSummaryDetail).Length == 1)
                {
                    item.Summary = item.Summary.Remove(indexSummaryDetail).Trim();
                }
                item.DoingPage = DBTool.ToString(DataRow["办理页面"]);
                item.MobileDoingPage = DBTool.ToString(DataRow["手持办理页面"]);
                item.CloseEvent = DBTool.ToInt(DataRow["关闭事件"]);
                item.OperType = DBTool.ToString(DataRow["操作类型"]);

                // This runs once per row; element 0 is the overtime flag and element 1 its
                // description.
                List<string> ns = EventMethod.OverTimeQuery(item.CaseNo, item.ActiveName);
                item.IsOverTime = ns[0];
                item.OverTimeInfo = ns[1];
                // The batch result is filtered to this case, and IsApplyDelay is "1" whenever at
                // least one entry matches.
                item.delayInfo = lstDelayInfo.Where(d => d.caseNo == item.CaseNo).ToList();

                item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";
                // This is another per-row lookup, keyed by case number and current node name.
                item.ReadCaseTime = GetReadCaseTime(item.CaseNo, item.ActiveName, "");
                item.BusinessCode = DBTool.ToString(DataRow["业务编码"]);
                item.EventMainTable = DBTool.ToString(DataRow["事件主表"]);
                item.FieldGroup = DBTool.ToString(DataRow["字段集"]);
                item.SummaryField = DBTool.ToString(DataRow["摘要字段"]);
                item.EventPurview = DBTool.ToString(DataRow["事件权限"]);
                item.IsCreate = DBTool.ToString(DataRow["是否发起"]);
                item.IsReport = DBTool.ToString(DataRow["是否上报"]);

                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Single quotes are doubled so that a value stays inside its SQL literal, e.g. "a'b"
            // becomes "a''b"; null is returned as null.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 将排序字段逐个作为列名引用，保留各字段的asc/desc方向
        /// </summary>
        private static string QuoteSortFields(string sortFields)
        {
            // Blank input is returned unchanged; the callers here quote sort fields only when they
            // are non-blank.
            if (string.IsNullOrWhiteSpace(sortFields))
            {
                return sortFields;
            }
            // Entries are split on commas and blank ones dropped. A trailing asc or desc is kept
            // as the order, and the rest is bracket-quoted, e.g. "上报时间 desc, [事件编号]" becomes
            // "[上报时间] desc,[事件编号]".
            return string.Join(",", sortFields.Split(',').Where(f => !string.IsNullOrWhiteSpace(f)).Select(f =>
            {
                string name = f.Trim();
                string order = "";
                int sp = name.LastIndexOf(' ');
                // Only a final word that is exactly asc or desc, in any case, is treated as the
                // order; "a b" stays the single column name "[a b]".
                if (sp > 0)
                {
                    string tail = name.Substring(sp + 1);
                    if (tail.Equals("asc", StringComparison.OrdinalIgnoreCase) || tail.Equals("desc", StringComparison.OrdinalIgnoreCase))
                    {
                        order = " " + tail;
                        name = name.Substring(0, sp).Trim();
                    }
                }
                // Existing brackets are removed first so that an already quoted name is not
                // wrapped twice.
                if (name.Length > 1 && name.StartsWith("[") && name.EndsWith("]"))
                {
                    name = name.Substring(1, name.Length - 2);
                }
                // Doubling ']' keeps the whole name inside one bracketed identifier, e.g. "a]b"
                // becomes "[a]]b]".
                return "[" + name.Replace("]", "]]") + "]" + order;
            }));
        }
    }
}
