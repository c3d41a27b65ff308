/*
 * Assembles SQL text for an event overview list and reads related feedback and construction
 * records. GetSGEventOverviewSqlMain reads 工单事件配置表 to pick the event main tables, unions one
 * aligned SELECT per table, joins the configuration back in, applies the caller's filters and
 * left-joins CIV_THREEPART_CONSTRUCTION. GetSGEventOverviewSql must run it first; it then
 * optionally pages the result and attaches open-flow handler text. GetSGFeedbackTableList resolves
 * a configured feedback table and returns its matching rows as one JSON string, and GetSGInfoList
 * maps construction rows and their follow-up rows into exportJsonData objects. Values placed
 * inside SQL literals go through EscapeSql, and column names go through QuoteIdentifier.
 */
using Robot;
using DBTool = CityServer.Lawer.DBTool;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace CityServer.DorleLix.DAL.EventManage
{
    partial class EventManageOper_GH
    {
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, for example
        /// O'Neil becomes O''Neil; null is returned as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Wraps the name in brackets and doubles any closing bracket so it stays one identifier,
        /// for example a]b becomes [a]]b] and an empty name becomes []; a null name would throw on
        /// Replace, so callers coalesce null to "" first.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// 获取三迁事件列表sql语句
        /// </summary>
        /// <param name="station"></param>
        /// <param name="userID"></param>
        /// <param name="sysType"></param>
        /// <param name="businessType"></param>
        /// <param name="eventState"></param>
        /// <param name="eventName"></param>
        /// <param name="eventInfo"></param>
        /// <param name="reportDepart"></param>
        /// <param name="reporter"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="sameStation"></param>
        /// <param name="projectState"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        public static string GetSGEventOverviewSqlMain(string station = "", string userID = "", string sysType = "业务系统", string businessType = "", string eventState = "", string eventName = "",
            string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "",
             string projectState = "", string userName = "")
        {
            string errMsg = null;
            // This first query only selects configuration rows with 是否上报 = 1; the rows it returns
            // decide which main tables are unioned below and how many summary columns each branch
            // needs.
            string sqlOverView = @"select t3.* from 工单事件配置表 t3 where 
                            --(t3.是否发起 = 0 or t3.是否发起 = 2) and 
                            t3.是否上报 = 1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // A comma-separated list becomes a quoted IN list, for example "A,B" becomes in
                // ('A','B').
                sqlOverView += " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => $"'{EscapeSql(a)}'")) + ")";
            }
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                sqlOverView += $" and 事件名称 in ({string.Join(",", eventName.Split(',').Select(a => $"'{EscapeSql(a)}'"))}) ";
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // 业务系统 and 巡检系统 both exclude configurations whose 事件权限 contains ",工程管理"; any other
                // value keeps only configurations whose 事件权限 contains a comma followed by that
                // value, so the pattern needs the leading comma, for example 工程管理 gives like
                // '%,工程管理%'.
                switch (sysType)
                {
                    case "业务系统":
                        sqlOverView = sqlOverView + $" and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        sqlOverView = sqlOverView + $" and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sqlOverView = sqlOverView + $" and t3.事件权限 like '%,{sysType}%'";
                        break;
                    default:
                        sqlOverView = sqlOverView + $" and t3.事件权限 like '%,{EscapeSql(sysType)}%'";
                        break;
                }
            }
            DataTable configurationTable = DatabaseHelper.Instance.ExecuteDataTable(sqlOverView);
            // With no matching configuration there is nothing to union, so an empty string is
            // returned and GetSGEventOverviewSql passes it through unchanged.
            if (configurationTable == null || configurationTable.Rows.Count == 0)
            {
                return "";
            }
            //多个配置时的 记录最大数据位数
            int nMax = 0;
            // nMax is the largest number of comma-separated summary fields over all
            // configurations, so every UNION ALL branch emits the same 摘要0..摘要(nMax-1) columns;
            // for "a,b" and "c" nMax is 2. An empty 摘要字段 still splits into one element, so nMax is
            // at least 1.
            foreach (DataRow corows in configurationTable.Rows)
            {
                nMax = Math.Max((corows["摘要字段"].ToString().Split(',')).Length, nMax);
            }
            // Column template for one branch; the {0} placeholder is later replaced by the ten
            // optional columns built per table, and the same template is appended again for each
            // following branch.
            sqlOverView = @"select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            for (int i = 0; i < configurationTable.Rows.Count; i++)
            {
                DataRow row = configurationTable.Rows[i];
                string[] fieldNames = (row["摘要字段"].ToString().Split(','));
                // Joining the field configuration with information_schema.columns keeps only
                // configured fields that really exist in this main table and supplies their
                // DATA_TYPE for the conversion below.
                string fieldTabledataSql = $@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{row["事件主表"].ToString()}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME";
                if (fieldNames.Length > 0)
                {
                    fieldTabledataSql = fieldTabledataSql + $" and 字段名 in ({string.Join(",", fieldNames.Select(a => $"'{a}'"))})";
                }
                DataTable fieldTableDataTable = DatabaseHelper.Instance.ExecuteDataTable(fieldTabledataSql);
                //查询存在几个摘要字段
                for (int j = 0; j < nMax; j++)
                {
                    bool isExist = false;
                    // A position beyond this configuration's field count, or an empty slot,
                    // becomes an empty-string column so column positions stay aligned across
                    // branches; for "c" with nMax 2, 摘要1 is ''.
                    if (fieldNames.Length <= j || fieldNames[j] == "")
                    {
                        sqlOverView = sqlOverView + ",'' as 摘要" + j;
                    }
                    else
                    {
                        for (int k = 0; k < fieldTableDataTable.Rows.Count; k++)
                        {
                            if (fieldTableDataTable.Rows[k]["字段名"].ToString().Equals(fieldNames[j]))
                            {
                                // date and datetime columns are converted with style 20, which
                                // renders yyyy-mm-dd hh:mi:ss; all other types are cast to
                                // varchar(500), so every 摘要 column has a string type in every
                                // branch.
                                if (fieldTableDataTable.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") ||
                                        fieldTableDataTable.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    sqlOverView = sqlOverView + ", convert(varchar(500)," + fieldNames[j] + ",20) as 摘要" + j;
                                }
                                else
                                {
                                    sqlOverView = sqlOverView + ", convert(varchar(500)," + fieldNames[j] + ") as 摘要" + j;
                                }

                                isExist = true;
                                break;
                            }
                        }
                        // A named field that is not in the joined field data (not configured, or
                        // not a real column) also falls back to an empty string.
                        if (!isExist)
                        {
                            sqlOverView = sqlOverView + ",'' as 摘要" + j;
                        }
                    }
                }
                //判断路径位置、区域位置、工单号、是否存在
                string columnString = string.Empty;
                // Each of these ten columns is read from the main table when it exists there and
                // otherwise emitted as '' under the same name, keeping the union column lists
                // identical.
                string[] columnNames = { "路径位置", "区域位置", "工单号", "建设方", "施工方", "甲方代表", "甲方联系电话", "施工代表", "施工代表联系电话", "施工方式" };
                foreach (var columnName in columnNames)
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(row["事件主表"]), columnName, ref errMsg))
                    {
                        columnString = columnString + "," + columnName;
                    }
                    else
                    {
                        columnString = columnString + ",'' as " + columnName;
                    }
                }
                // Earlier branches were already formatted in previous iterations, so the only {0}
                // left to fill is the one in the template appended most recently.
                sqlOverView = String.Format(sqlOverView, columnString);
                sqlOverView = sqlOverView + " from " + row["事件主表"].ToString();
                // The last configuration ends the loop without appending another union branch, so
                // the text never ends in a dangling "union all".
                if (i + 1 >= configurationTable.Rows.Count) break;
                sqlOverView = sqlOverView + " union all select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            }

            // The relation columns come from the configuration table only when the configuration
            // query returned a 关联事件 column; otherwise empty placeholders keep the outer column
            // list the same.
            string temp_lcbsd = "'' as 关联事件,'' as 关联字段集";
            if (configurationTable.Columns.Contains("关联事件"))
            {
                temp_lcbsd = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            // The union is wrapped as T and joined back to 工单事件配置表 on 事件名称 to add configuration
            // columns; 事件状态2 is re-exposed as 事件状态, and the extra newTable wrapper lets the WHERE
            // clauses below refer to these aliases.
            sqlOverView = $@"
                select * from (
                select
                T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,{temp_lcbsd}
                ,T.事件状态2 事件状态
                --,CASE WHEN(T.事件状态2 = '待处理' and T.更新时间 != T.上报时间) THEN '处理中' ELSE T.事件状态2 END as 事件状态
                from({sqlOverView}) T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
            ) newTable ";
            // "where 1=1" lets every following optional filter start with " and" regardless of
            // which ones are present.
            sqlOverView += " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                // Station codes become OR-ed substring tests on 处理站点, for example "A,B" gives (
                // 处理站点 like '%A%' or 处理站点 like '%B%'); the break stops the trailing " or" after
                // the last entry.
                sqlOverView = sqlOverView + " and (";
                for (int i = 0; i < station.Split(',').Length; i++)
                {
                    sqlOverView = sqlOverView + " 处理站点 like '%" + EscapeSql(station.Split(',')[i]) + "%'";
                    if (i + 1 == station.Split(',').Length) break; else sqlOverView = sqlOverView + " or";
                }
                sqlOverView = sqlOverView + ")";
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // The business type filter applied earlier restricted which configurations were
                // unioned; here it filters the joined rows by the configuration's 业务类型.
                sqlOverView = sqlOverView + " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => $"'{EscapeSql(a)}'")) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sqlOverView = sqlOverView + " and 事件状态 in (" + string.Join(",", eventState.Split(',').Select(a => $"'{EscapeSql(a)}'")) + ") ";
            }
            if (!String.IsNullOrWhiteSpace(eventInfo))
            {
                // The trimmed text is matched as a substring against 事件编号, 上报人名称, 上报人部门 and every
                // summary column; with nMax 2 the tests on 摘要0 and 摘要1 are added, and every {0} is
                // filled with the escaped text in one String.Format call.
                eventInfo = eventInfo.Trim();
                var sqlsearch = " and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'";
                for (int i = 0; i < nMax; i++)
                {
                    sqlsearch = sqlsearch + " or 摘要" + i + " like '%{0}%'";
                }
                sqlsearch = sqlsearch + ")";
                sqlOverView = sqlOverView + String.Format(sqlsearch, EscapeSql(eventInfo));
            }
            //事件名称
            if (!String.IsNullOrEmpty(eventName))
            {
                sqlOverView = sqlOverView + @" and 事件名称 in (" + string.Join(",", eventName.Split(',').Select(a => $"'{EscapeSql(a)}'")) + ") ";
            }
            if (!String.IsNullOrEmpty(reporter))
            {
                sqlOverView = sqlOverView + @" and 上报人名称 = '" + EscapeSql(reporter) + "'";
            }
            // The report time range applies only when both bounds are given and includes both
            // ends.
            if (!String.IsNullOrEmpty(dateFrom) && !String.IsNullOrEmpty(dateTo))
            {
                sqlOverView = sqlOverView + @" and 上报时间 >= '" + EscapeSql(dateFrom) + "' and 上报时间 <= '" + EscapeSql(dateTo) + "'";
            }
            // Soft-deleted rows are excluded; a null 是否删除 counts as not deleted.
            sqlOverView += " and (是否删除 is null or 是否删除 <> 1)";
            //查询工程的状态和风管等级

            sqlOverView = $"select t.*,t1.管控级别,t1.工程名称,t1.施工地点,t1.工程状态,t1.上报人 as 巡检员,t1.上报人电话 as 巡线员电话,t1.开工日期,t1.完工日期,t1.预计完工日期,t1.备注 from ({sqlOverView}) t left join (select * from CIV_THREEPART_CONSTRUCTION) t1 on t.事件编号 = t1.事件编号 where 1=1 ";
            if (!string.IsNullOrEmpty(projectState))
            {
                sqlOverView = sqlOverView + " and t1.工程状态 = '" + EscapeSql(projectState) + "'";
            }
            if (!string.IsNullOrEmpty(reportDepart))
            {
                // The department name is resolved to the user names linked to that organisation
                // through FLOW_USER_ROLE, and the project reporter t1.上报人 must be one of them;
                // Trim(',') drops the trailing comma of the built list.
                string sql = $"select t2.名称 from FLOW_GROUPS t left join FLOW_USER_ROLE t1 on t.机构ID = t1.机构ID left join FLOW_USERS t2 on t1.用户ID = t2.用户ID where t.名称 = '{EscapeSql(reportDepart)}'";
                var dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
                sqlOverView = sqlOverView + $" and t1.上报人 in (";
                foreach (DataRow row in dt.Rows)
                {
                    sqlOverView = sqlOverView + $"'{EscapeSql(DBTool.ToString(row["名称"]))}',";
                }
                sqlOverView = sqlOverView.Trim(',');
                sqlOverView = sqlOverView + ")";
            }
            if (!String.IsNullOrEmpty(userName))
            {
                // userName is a substring match on the project reporter, not on the event's 上报人名称.
                sqlOverView = sqlOverView + " and t1.上报人 LIKE '%" + EscapeSql(userName) + "%'";
            }
            return sqlOverView;
        }

        public static string GetSGEventOverviewSql(string station = "", string userID = "", string sysType = "业务系统", string businessType = "", string eventState = "", string eventName = "",
            string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "",
            string projectState = "", string userName = "", string sortFields = "", int nStartNum = 0, int nEndNum = 0, string direction = "")
        {
            // The filtered overview text comes from GetSGEventOverviewSqlMain; an empty result
            // means no configuration matched and is returned unchanged.
            var sqlOverView = GetSGEventOverviewSqlMain(station, userID, sysType, businessType, eventState, eventName,
                eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, projectState, userName);
            if (string.IsNullOrEmpty(sqlOverView))
            {
                return sqlOverView;
            }

            //分页获取
            if (nStartNum > 0 && nEndNum > 0)
            {
                // Each caller sort field is trimmed and bracket-quoted while blank entries stay
                // blank, for example "上报时间, ID" becomes "[上报时间],[ID]".
                sortFields = string.Join(",", (sortFields ?? "").Split(',').Select(f => string.IsNullOrWhiteSpace(f) ? f : QuoteIdentifier(f.Trim())));
                // Pinned rows sort first with null treated as 0, then risk level 高风险 0, 中风险 1, 低风险
                // 2, with other levels giving null from the CASE; the caller's fields follow these
                // fixed keys.
                sortFields = "isnull(是否置顶,0) desc,case when 管控级别 = '高风险' then 0 when 管控级别 =  '中风险' then 1  when 管控级别 =  '低风险' then 2 end" + (string.IsNullOrWhiteSpace(sortFields) ? "" : "," + sortFields);
                // Paging is applied only when both bounds are positive, and only direction "desc"
                // passes true; paging happens before the handler join below, so that join wraps
                // the paged query.
                sqlOverView = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlOverView, sortFields, nStartNum, nEndNum, (direction == "desc") ? true : false);

            }
            // Takes unfinished flows (是否结束 = 0) joined to FLOWDOINGCASE by 工单编号 = 案件编号,
            // concatenates handlers per event and flow with FOR XML PATH(''), then concatenates
            // per event as "流程名称： handlers； "; flow F handled by A and B gives "F： A B； ".
            string sqlUndertakeMen = @"SELECT 事件编号,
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
            // The left join keeps events that have no open flow, whose handler text is null; the
            // same value is exposed a second time as 处理人信息.
            sqlOverView = $@"select mainTable.*
                ,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息  
                from ({sqlOverView}) mainTable left join ({sqlUndertakeMen}) undertakemen
                on mainTable.事件编号 = undertakemen.事件编号";
            return sqlOverView;
        }
        /// <summary>
        ///获取反馈表信息
        /// </summary>
        /// <param name="bizName">业务名称</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误消息</param>
        public List<string> GetSGFeedbackTableList(string bizName, string caseNo, string projectNo, string eventCode, string type, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            #region 变量解析和参数检查
            // "0000" marks success; "2001" is returned for bad input, missing configuration or
            // query errors, and "4001" when no field alias configuration is found.
            statusCode = "0000";
            errMsg = string.Empty;
            if (string.IsNullOrWhiteSpace(bizName))
            {
                statusCode = "2001";
                errMsg = "EX2001：参数有问题，请检查";
                return null;
            }
            #endregion

            #region 获取派单展示列表字段集
            // type names a column of 设备养护反馈配置表 holding a comma-separated field list for this
            // business, so it is bracket-quoted as an identifier; TOP 1 takes one row if several
            // match.
            string sql = string.Format(@"select TOP 1 {0} from 设备养护反馈配置表 where 业务名称 = '{1}'", QuoteIdentifier(type ?? ""), EscapeSql(bizName));
            // Outer commas are trimmed, and an empty list is reported as missing configuration.
            string fieldList = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql)).Trim(',');
            if (string.IsNullOrWhiteSpace(fieldList))
            {
                statusCode = "2001";
                errMsg = $"EX2001：未查询到[{bizName}]展示列表字段集，请用工具重新配置";
                return null;
            }
            #endregion

            #region 获取反馈表名并检查
            // The feedback table name is read with the same business-name condition as the field
            // list.
            sql = string.Format(@"select TOP 1 设备反馈表 from 设备养护反馈配置表 where 业务名称 = '{0}'", EscapeSql(bizName));
            string formTable = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
            if (string.IsNullOrWhiteSpace(formTable))
            {
                statusCode = "2001";
                errMsg = $"EX2001：未能查询到对应的反馈信息表，请检查";
                return null;
            }
            #endregion

            #region 获取字段别名集
            // The configured field names form an IN list used to fetch their aliases, for example
            // "A,B" gives in ('A','B').
            sql = $"select 字段名,别名 from 工单表字段配置表 where 表名 = '{formTable}' and 字段名 in (";
            for (int i = 0; i < fieldList.Trim(',').Split(',').Length; i++)
            {
                sql = sql + $"'{fieldList.Trim(',').Split(',')[i]}',";
            }
            sql = sql.Trim(',');
            sql = sql + ")";
            DataTable fieldDataTable = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // An empty alias result is treated as a configuration error and replaces any message
            // the query returned.
            if (fieldDataTable == null || fieldDataTable.Rows.Count < 1)
            {
                statusCode = "4001";
                errMsg = "EX4001：未查询到检索字段配置信息";
                return null;
            }
            #endregion

            #region 查询展示列表信息
            //检查表是否有 是否删除 字段，没有则添加
            if (!DatabaseHelper.Instance.ExistColumn(formTable, "是否删除", ref errMsg))
            {
                string[] tableNames = { formTable };
                string[] colNames = { "是否删除" };
                string[] colTypes = { "int" };
                DatabaseHelper.Instance.InsertColumn(tableNames, colNames, colTypes, ref errMsg);
            }
            if (string.IsNullOrWhiteSpace(fieldList))
            {
                //无字段信息则查所有字段
                sql = string.Format(@"select * from {0} ", formTable);
            }
            else
            {
                //有字段信息则根据信息取别名
                string fieldinfos = "";
                // Fields are emitted in configured order as "field as alias", for example A with
                // alias 名称 gives "A as 名称"; a field with no alias row is left out of the list.
                for (int i = 0; i < fieldList.Trim(',').Split(',').Length; i++)
                {
                    for (int j = 0; j < fieldDataTable.Rows.Count; j++)
                    {
                        if (fieldList.Trim(',').Split(',')[i] == DBTool.ToString(fieldDataTable.Rows[j]["字段名"]))
                        {
                            fieldinfos = fieldinfos + fieldList.Trim(',').Split(',')[i] + " as "
                                + DBTool.ToString(fieldDataTable.Rows[j]["别名"]) + ",";
                        }
                    }
                }
                fieldinfos = fieldinfos.Trim(',');
                // Contains is a substring test on the whole list text, so any field whose name
                // contains "ID" counts; otherwise ID is prepended so every row carries it.
                if (fieldList.Contains("ID"))
                {
                    sql = string.Format(@"select {0} from {1} ", fieldinfos, formTable);
                }
                else
                {
                    sql = string.Format(@"select ID,{0} from {1} ", fieldinfos, formTable);
                }
            }
            //判断事件编号和工程编号和工单编号在反馈表是否存在
            bool IsEventCodeExist = DatabaseHelper.Instance.ExistColumn(formTable, "事件编号", ref errMsg);
            bool IsPojCodeExist = DatabaseHelper.Instance.ExistColumn(formTable, "工程编号", ref errMsg);
            bool IsCaseCodeExist = DatabaseHelper.Instance.ExistColumn(formTable, "工单编号", ref errMsg);
            List<string> terms = new List<string>();
            if (!string.IsNullOrWhiteSpace(eventCode) & IsEventCodeExist)
            {
                terms.Add($" 事件编号='{EscapeSql(eventCode)}' ");
            }
            if (!string.IsNullOrWhiteSpace(caseNo) & IsCaseCodeExist)
            {
                terms.Add($" 工单编号='{EscapeSql(caseNo)}' ");
            }
            if (!string.IsNullOrWhiteSpace(projectNo) & IsPojCodeExist)
            {
                terms.Add($" 工程编号='{EscapeSql(projectNo)}' ");
            }
            // Without any usable identifier the query would read the whole table, so the call
            // fails with whatever message the last ExistColumn call left.
            if (terms.Count == 0)
            {
                statusCode = "2001";
                errMsg = $"EX2001:{errMsg}";
                return null;
            }
            sql = sql + " where (" + string.Join(" or ", terms) + ")";
            //根据上报时间排序
            string orderField = "ID";
            if (DatabaseHelper.Instance.ExistColumn(formTable, "上报时间", ref errMsg))
            {
                orderField = "上报时间";
            }
            sql = sql + " and (是否删除 <>1 or 是否删除 is null)";
            // The follow-up time range applies only when both bounds are given and includes both
            // ends.
            if (!String.IsNullOrEmpty(dateFrom) && !String.IsNullOrEmpty(dateTo))
            {
                sql = sql + @" and 跟进时间 >= '" + EscapeSql(dateFrom) + "' and 跟进时间 <= '" + EscapeSql(dateTo) + "' ";
            }
            sql = sql + string.Format(" order by {0} desc", orderField);
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            // Any non-blank message from the query is treated as a failure and returned with the
            // 2001 prefix.
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "2001";
                errMsg = $"EX2001:{errMsg}";
                return null;
            }
            #endregion
            #region 返回检索字段和列表源数据
            // The whole table becomes one JSON string; a result of exactly "]" is treated as no
            // data, so the list stays empty, otherwise it holds that single string.
            var result = Robot.ConvertToJson.ToJson(dt);
            List<string> strLists = new List<string>();
            if (result == "]")
            {
                result = "";
            }
            else
            {
                strLists.Add(result);
            }
            #endregion
            return strLists;
        }

        /// <summary>
        /// 导出工程的json
        /// </summary>
        /// <param name="eventCode">事件编号</param>
        /// <param name="statusCode">状态码</param>
        /// <param name="errMsg">错误消息</param>
        public List<exportJsonData> GetSGInfoList(string eventCode, out string statusCode, out string errMsg)
        {
            #region 变量解析和参数检查
            statusCode = "0000";
            errMsg = string.Empty;
            // A blank event code is rejected before any query runs.
            if (string.IsNullOrWhiteSpace(eventCode))
            {
                statusCode = "2001";
                errMsg = "EX2001：参数有问题，请检查";
                return null;
            }
            #endregion
            List<exportJsonData> exportJsonData = new List<exportJsonData>();
            // The construction rows and their follow-up rows are both selected by the same event
            // code, and an error from either query aborts with 2001.
            string sql = "select * from CIV_THREEPART_CONSTRUCTION where 事件编号 = '" + EscapeSql(eventCode) + "'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "2001";
                errMsg = "EX2001:" + errMsg;
                return null;
            }
            sql = "select * from CIV_THREEPART_CONSTUCTION_FOLLOW where 事件编号 = '" + EscapeSql(eventCode) + "'";
            DataTable dtFollow = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "2001";
                errMsg = "EX2001:" + errMsg;
                return null;
            }
            // One exportJsonData is built per construction row; followCount is left empty rather
            // than counted.
            foreach (DataRow row in dt.Rows)
            {
                exportJsonData data = new exportJsonData();
                data.properties.ID = DBTool.ToInt(row["ID"]);
                data.properties.address = DBTool.ToString(row["施工地点"]);
                data.properties.buildPart = DBTool.ToString(row["建设方"]);
                data.properties.constructBaseInfo = DBTool.ToString(row["工程基本情况"]);
                data.properties.constructPart = DBTool.ToString(row["施工方"]);
                data.properties.constructPartRepresent = DBTool.ToString(row["施工代表"]);
                data.properties.constructPartRepresentTel = DBTool.ToString(row["施工代表联系电话"]);
                data.properties.coordinate = DBTool.ToString(row["坐标"]);
                data.properties.doneTime = DBTool.ToString(row["完工日期"]);
                data.properties.effectArea = DBTool.ToString(row["受影响区域"]);
                data.properties.eventNum = DBTool.ToString(row["事件编号"]);
                data.properties.findTime = DBTool.ToString(row["发现时间"]);
                data.properties.followCount = "";
                data.properties.gkLevel = DBTool.ToString(row["管控级别"]);
                data.properties.handDepartment = DBTool.ToString(row["处置部门"]);
                data.properties.imagesUrl = DBTool.ToString(row["照片"]);
                data.properties.partA = DBTool.ToString(row["甲方代表"]);
                data.properties.partATel = DBTool.ToString(row["甲方联系电话"]);
                data.properties.pojName = DBTool.ToString(row["工程名称"]);
                data.properties.remark = DBTool.ToString(row["备注"]);
                data.properties.reportName = DBTool.ToString(row["上报人"]);
                data.properties.reportTel = DBTool.ToString(row["上报人电话"]);
                data.properties.reportTime = DBTool.ToString(row["上报时间"]);
                data.properties.startTime = DBTool.ToString(row["开工日期"]);
                data.properties.state = DBTool.ToString(row["工程状态"]);
                // Every follow-up row for the event is attached to each construction row, so two
                // construction rows each receive the full follow-up list.
                foreach (DataRow row2 in dtFollow.Rows)
                {
                    tableList tableList = new tableList();
                    tableList.BHXYBH = DBTool.ToString(row2["保护协议编号"]);
                    tableList.BZ = DBTool.ToString(row2["备注"]);
                    tableList.CONSTRUCTIONID = DBTool.ToString(row2["CONSTRUCTIONID"]);
                    tableList.CQ = DBTool.ToString(row2["插旗"]);
                    tableList.GJSJ = DBTool.ToString(row2["跟进时间"]);
                    tableList.GZLXDBH = DBTool.ToString(row2["工作联系单编号"]);
                    tableList.ID = DBTool.ToString(row2["ID"]);
                    tableList.IMAGE = DBTool.ToString(row2["照片"]);
                    tableList.PQBZ = DBTool.ToString(row2["喷漆标志"]);
                    tableList.SBR = DBTool.ToString(row2["上报人"]);
                    tableList.SBRID = DBTool.ToString(row2["上报人ID"]);
                    tableList.TZFF = DBTool.ToString(row2["图纸发放"]);
                    tableList.XCJD = DBTool.ToString(row2["现场交底"]);
                    // index is the follow-up row count plus one for every entry, for example 3
                    // follow-up rows give each entry index 4.
                    tableList.index = dtFollow.Rows.Count + 1;
                    tableList.state = DBTool.ToString(row2["工程状态"]);
                    data.tables.list.Add(tableList);
                }
                exportJsonData.Add(data);
            }
            return exportJsonData;

        }
    }
}
