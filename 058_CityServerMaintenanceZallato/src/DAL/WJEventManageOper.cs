/*
 * Builds SQL Server text for an overview of events across the configured event types and exports
 * the result as an Excel sheet. GetEventOverviewSqlMain reads 工单事件配置表 and emits one SELECT per
 * configured event main table. Each SELECT is padded to the same columns so they can be chained
 * with UNION ALL, and the caller's filters are appended to the whole. GetEventOverviewSql adds
 * optional paging and a left join that attaches open handler information per event.
 * WJ_ExportEventOverviewInfo runs that query with a checked ORDER BY, merges the numbered 摘要
 * columns into one summary, then keeps and reorders only the export columns.
 */
using CityWorkFlow.Module;
using Robot;
using CityServer.Lawer;
using TelnoDex;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;


namespace CityServer.Maintenance.Zallato.DAL
{
    public class WJEventManageOper
    {
        /// <summary>
        /// 导出事件总览列表20180706
        /// </summary>
        /// <param name="sortFields">排序条件语句</param>
        /// <param name="direction">排序方向</param>
        /// <param name="userID">用户ID</param>
        /// <param name="sysType">系统类型</param>
        /// <param name="station">受理部门</param>
        /// <param name="businessType">业务类型</param>
        /// <param name="eventState">事件状态</param>
        /// <param name="eventName">事件名称</param>
        /// <param name="eventInfo">事件信息</param>
        /// <param name="reportDepart">上报部门</param>  
        /// <param name="reporter">上报人</param>
        /// <param name="dateFrom">上报时间——下限</param>
        /// <param name="dateTo">上报时间——上限</param>
        /// <param name="sameStation">是否同上报人站点</param>
        public string WJ_ExportEventOverviewInfo(string sortFields, string direction, string userID, string sysType, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, out string statusCode, out string errMsg)
        {
            // Success defaults; only a null query result or Export2Excel changes them.
            statusCode = "0000";
            errMsg = "";
            // No paging arguments are passed, so the text covers every matching row plus the
            // handler join, and sorting is added here instead.
            string eventOverviewSql = GetEventOverviewSql(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation);
            // Any value other than exactly "desc" becomes "asc".
            direction = direction == "desc" ? "desc" : "asc";
            // Wrapping as derived table temp lets ORDER BY refer to the result column names of the
            // joined query.
            eventOverviewSql = "select * from (" + eventOverviewSql + ") temp";
            // Sort text that fails IsSafeSortFields is dropped entirely, leaving the query
            // unsorted rather than partly sorted.
            if (!string.IsNullOrWhiteSpace(sortFields) && IsSafeSortFields(sortFields))
            {
                // Group 4 is the optional whitespace-plus-asc/desc part of the last comma piece.
                // With "上报时间 desc,ID" the last piece "ID" has none, so " asc" or " desc" is
                // appended. With "ID desc" nothing is appended. Earlier pieces keep only their own
                // direction.
                eventOverviewSql += $" order by {sortFields}" + (SortFieldPattern.Match(sortFields.Split(',').Last()).Groups[4].Success ? "" : $" {direction}");
            }
            // errMsg is filled by the helper; on null the method returns an empty string with code
            // 1004.
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(eventOverviewSql, out errMsg);
            if (dt == null)
            {
                statusCode = "1004";
                return "";
            }
            // Puts the outer 事件状态 column where the 事件状态2 copy sits; 事件状态2 itself is later dropped
            // because it is not an export title.
            dt.Columns["事件状态"].SetOrdinal(dt.Columns["事件状态2"].Ordinal);
            // Must run before the column filter below, because it reads 事件名称, 业务类型 and the 摘要N
            // columns, none of which are export titles.
            EventBoxRemoveSummary(dt);//事件箱摘要合并   
                                      //精简导出表头 导出内容
            string[] exportTitle = new[] {  "序号", "事件类型","事件编号", "上报站点", "处理站点", "事件状态", "上报人",
              "上报人部门", "上报时间", "更新时间","办理情况", "反映类别", "反映内容", "受理站点", "坐标位置", "事件摘要", "处理人信息" };

            string[] exportTitleWithWorkNumber = new[] {  "序号","事件类型", "事件编号", "上报站点", "处理站点","工单号", "事件状态", "上报人",
              "上报人部门", "上报时间", "更新时间","办理情况", "反映类别", "反映内容", "受理站点", "坐标位置", "事件摘要", "处理人信息" };


            // The data dictionary switch "1" selects the title list that also keeps 工单号.
            if (WorkFlowSupport.getDataDictValue("调度箱导出工单号")=="1")
            {
                exportTitle = exportTitleWithWorkNumber;
            }

            // Walks backwards so RemoveAt never shifts a column that is still to be visited.
            for (int i = dt.Columns.Count - 1; i >= 0; i--)
            {
                if (!exportTitle.Contains(dt.Columns[i].ToString()))
                {
                    dt.Columns.RemoveAt(i);
                }
            }
            // 事件摘要 was appended as the last column, so moving 处理人信息 to its ordinal shifts 事件摘要 one
            // left and leaves 处理人信息 last, as in the title lists.
            dt.Columns["处理人信息"].SetOrdinal(dt.Columns["事件摘要"].Ordinal);
            // Export2Excel sets statusCode and errMsg, overriding the defaults above.
            return ExportOper.Export2Excel(dt, "事件总览列表", out statusCode, out errMsg, null);
        }

        /// <summary>
        /// Accepts an optional prefix ending in a dot, then a bare word or bracketed name, then
        /// optional asc/desc. For example "t.[上报时间] DESC" matches, while "a b" or anything
        /// containing parentheses does not.
        /// </summary>
        private static readonly Regex SortFieldPattern = new Regex(@"^\s*((\[[^\[\]]+\]|\w+)\.)?(\[[^\[\]]+\]|\w+)(\s+(asc|desc))?\s*$", RegexOptions.IgnoreCase);

        /// <summary>
        /// 排序语句只允许由逗号分隔的列名组成，列名后可带 asc/desc
        /// </summary>
        private static bool IsSafeSortFields(string sortFields)
        {
            // An empty piece, as from a trailing comma in "ID,", fails the pattern, so the whole
            // sort text is rejected.
            return sortFields.Split(',').All(f => SortFieldPattern.IsMatch(f));
        }

        /// <summary>
        /// 转义SQL字符串值中的单引号
        /// </summary>
        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote, so a'b becomes a''b inside a quoted literal; null passes
            // through unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 将摘要列合并为事件摘要，并为各行编号
        /// </summary>
        /// <param name="eventBoxTab">eventBoxTab</param>
        private static void EventBoxRemoveSummary(DataTable eventBoxTab)
        {
            // The query never yields 事件摘要, so it is normally appended as the last column here.
            if (!eventBoxTab.Columns.Contains("事件摘要"))
            {
                eventBoxTab.Columns.Add("事件摘要", typeof(string));
            }
            int summaryMaxCount = 0;
            int i = 0;
            // Caches summary field lists by 事件名称 so GetSummaryFieldName runs once per event name
            // rather than once per row.
            Dictionary<string, List<string>> dictCommonData = new Dictionary<string, List<string>>();
            foreach (DataRow dr in eventBoxTab.Rows)
            {
                List<string> summaryList = null;
                if (!dictCommonData.ContainsKey(dr["事件名称"].ToString()))
                {
                    summaryList =
                        EventMethod.GetSummaryFieldName(dr["业务类型"].ToString(), dr["事件名称"].ToString(), "");
                    dictCommonData[dr["事件名称"].ToString()] = summaryList;
                }
                else
                {
                    summaryList = dictCommonData[dr["事件名称"].ToString()];
                }
                // The first list entry is a comma list of summary field names; its length n means
                // columns 摘要0 through 摘要(n-1) are read for this row.
                string[] summaryFieldArray = summaryList[0].Split(',');
                for (int index = 0; index < summaryFieldArray.Length; index++)
                {
                    string value = dr["摘要" + index].ToString();
                    // Starting from DBNull, values "A" and "B" give "A,B,"; the trims below then
                    // leave "A,B".
                    dr["事件摘要"] += $"{value},";
                }

                if (eventBoxTab.Columns.Contains("事件摘要"))
                {
                    // Strips full-width semicolons and commas from both ends of the joined
                    // summary.
                    dr["事件摘要"] = dr["事件摘要"].ToString().Trim('；').Trim(',');
                }
                if (eventBoxTab.Columns.Contains("上报站点"))
                {
                    // Removes the commas at both ends of the station list for display.
                    dr["上报站点"] = dr["上报站点"].ToString().Trim(',');
                }
                if (eventBoxTab.Columns.Contains("序号"))
                {
                    // Overwrites the ID copied into 序号 with a running number 1, 2, 3… in table row
                    // order.
                    dr["序号"] = ++i;
                }
                // Tracks the widest summary field list seen, which decides how many 摘要N columns
                // are removed below.
                summaryMaxCount = summaryMaxCount < summaryFieldArray.Length ? summaryFieldArray.Length : summaryMaxCount;
            }
            // With no rows the maximum stays 0 and nothing is removed; the export column filter
            // then drops the 摘要 columns instead.
            for (int index = 0; index < summaryMaxCount; index++)
            {
                eventBoxTab.Columns.Remove("摘要" + index);
            }
        }

        /// <summary>
        /// 以SQLSERVER语法编写
        /// </summary>
        public static string GetEventOverviewSql(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "", string sortFields = "", int nStartNum = 0, int nEndNum = 0, string direction = "")
        {
            string sql = GetEventOverviewSqlMain(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation);

            //获取分页语句
            if (nStartNum > 0 && nEndNum > 0)
            {
                //置顶排序
                sortFields = "isnull(是否置顶,0) desc," + sortFields;
                // The boolean passed is true only for "desc".
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, nStartNum, nEndNum, direction == "desc" ? true : false);
            }


            // Left-joins one handler summary per 事件编号 built from unfinished work orders (是否结束 =
            // 0). FOR XML PATH('') concatenates the handlers per flow, then the flows per event.
            // For example, flow 审核 with handlers A and B gives "审核： A B； ". Events with no open
            // work order get null, and the text is exposed as both 承办人信息 and 处理人信息.
            sql = string.Format(@"select mainTable.*
                ,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息  
                from ({0}) mainTable left join ({1}) undertakemen
                on mainTable.事件编号 = undertakemen.事件编号", sql, @"SELECT 事件编号,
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
        /// 获取事件总览sql主部分
        /// </summary>
        public static string GetEventOverviewSqlMain(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "")
        {
            // The "1=1" lets each optional filter start with " and".
            string selectEvevtSql = "select t3.* from 工单事件配置表 t3 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // "x,y" becomes IN ('x','y'); the same form is used for every comma-list filter
                // below.
                selectEvevtSql += " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => { return $"'{EscapeSqlValue(a)}'"; })) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                selectEvevtSql += $" and 事件名称 in ({string.Join(",", eventName.Split(',').Select(a => { return $"'{EscapeSqlValue(a)}'"; }))}) ";
            }
            // 业务系统 and 巡检系统 exclude event types whose 事件权限 contains ",工程管理". Any other non-blank
            // value, 工程管理 included, requires ",<sysType>" in 事件权限. A blank value adds no filter.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        selectEvevtSql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        selectEvevtSql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        selectEvevtSql += $" and t3.事件权限 like '%,{EscapeSqlValue(sysType)}%'";
                        break;
                    default:
                        selectEvevtSql += $" and t3.事件权限 like '%,{EscapeSqlValue(sysType)}%'";
                        break;
                }
            }
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(selectEvevtSql);

            // An empty string is returned when no configured event type matches.
            if (dt == null || dt.Rows.Count == 0) return "";

            // Every UNION ALL branch must have the same column count, so each gets summayMax 摘要
            // columns. For example, 摘要字段 "x,y" and "z" give 2, and the "z" branch gets 摘要1 as ''.
            // An empty 摘要字段 still splits into one piece and counts as 1.
            int summayMax = 0;
            foreach (DataRow dr in dt.Rows)
            {
                summayMax = Math.Max(dr["摘要字段"].ToString().Split(',').Length, summayMax);
            }

            // {0} is filled per branch with the 路径位置, 区域位置 and 工单号 columns.
            selectEvevtSql = @"select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                string[] arr = dr["摘要字段"].ToString().Split(',');
                // Joins the field configuration with information_schema.columns so that only
                // fields existing in the event's main table are found, together with their
                // DATA_TYPE.
                var leftTabSql = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", EscapeSqlValue(dr["事件主表"].ToString()));

                if (arr.Length > 0)
                {
                    leftTabSql += $" and 字段名 in ({string.Join(",", arr.Select(a => { return $"'{EscapeSqlValue(a)}'"; }))})";
                }


                DataTable leftTable = DatabaseHelper.Instance.ExecuteDataTable(leftTabSql);



                // Fills slot n from the n-th summary field when that field was found. Date and
                // datetime values use convert style 20 (yyyy-mm-dd hh:mi:ss), others plain
                // varchar(500). Blank or unknown fields become ''.
                for (int nCombineSql = 0; nCombineSql < summayMax; nCombineSql++)
                {
                    bool bEnter = false;
                    if (arr.Length > nCombineSql && arr[nCombineSql] != "")
                    {
                        for (int nColumn = 0; nColumn < leftTable.Rows.Count; nColumn++)
                        {
                            if (leftTable.Rows[nColumn]["字段名"].ToString().Equals(arr[nCombineSql]))
                            {
                                if (leftTable.Rows[nColumn]["DATA_TYPE"].ToString().Equals("datetime") || leftTable.Rows[nColumn]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    selectEvevtSql += ", convert(varchar(500)," + arr[nCombineSql] + ",20) as 摘要" + nCombineSql;
                                }
                                else
                                {
                                    selectEvevtSql += ", convert(varchar(500)," + arr[nCombineSql] + ") as 摘要" + nCombineSql;
                                }
                                bEnter = true;
                                break;
                            }
                        }
                        if (!bEnter)
                        {
                            selectEvevtSql += ",'' as 摘要" + nCombineSql;
                        }
                    }
                    else
                    {
                        selectEvevtSql += ",'' as 摘要" + nCombineSql;
                    }
                }

                string sMoveString = "";
                // Columns missing from this main table are selected as '' under the same name,
                // keeping the branches aligned.
                foreach (var arrData in new string[] { "路径位置", "区域位置", "工单号" })
                {
                    if (Robot.DatabaseHelper.Instance.ExistColumn(Convert.ToString(dr["事件主表"]), arrData, out string errMsg))
                    {
                        sMoveString += "," + arrData;
                    }
                    else
                    {
                        sMoveString += ",'' as " + arrData;
                    }
                }


                // Only the newest branch still holds {0}; earlier branches were already formatted.
                selectEvevtSql = string.Format(selectEvevtSql, sMoveString);

                int nMoveFlag = 0, nMatterMoveFlag = 0, nMoveFlag2 = 0;
                // 反应类别 is renamed to 反映类别 only when it is one of this event's summary fields,
                // otherwise ''; the two loops below do the same for 反应内容 and 处理部门.
                for (int j = 0; j < arr.Length; j++)
                {
                    if (arr[j] == "反应类别")
                    {
                        selectEvevtSql += ", 反应类别 as 反映类别 ";
                        nMatterMoveFlag = 1;
                        break;
                    }
                }
                if (nMatterMoveFlag == 0)
                {
                    selectEvevtSql += ", '' as 反映类别 ";
                }

                for (int j = 0; j < arr.Length; j++)
                {
                    if (arr[j] == "反应内容")
                    {
                        selectEvevtSql += ", 反应内容 as 反映内容 ";
                        nMoveFlag2 = 1;
                        break;
                    }
                }
                if (nMoveFlag2 == 0)
                {
                    selectEvevtSql += ", '' as 反映内容 ";
                }

                for (int j = 0; j < arr.Length; j++)
                {
                    if (arr[j] == "处理部门")
                    {
                        selectEvevtSql += ", 处理部门 as 受理站点 ";
                        nMoveFlag = 1;
                        break;
                    }
                }
                if (nMoveFlag == 0)
                {
                    selectEvevtSql += ", '' as 受理站点 ";
                }

                selectEvevtSql += " from " + dr["事件主表"].ToString() + " with(nolock) ";

                // Stops after the last configured event type so no dangling UNION ALL is appended.
                if ((i + 1) >= dt.Rows.Count) break;

                // Appends a new branch template with a fresh {0} for the next iteration.
                selectEvevtSql += " union all select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            }

            // The 关联 columns come from the config table when it has them, otherwise as empty
            // placeholders, so the outer column list stays the same.
            string needCombineColumn = "'' as 关联事件,'' as 关联字段集";
            if (dt.Columns.Contains("关联事件"))
            {
                needCombineColumn = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }


            // Joining back on 事件名称 adds each row's configuration. Exposing 事件状态2 as 事件状态 gives the
            // outer filters and the export one status column name.
            selectEvevtSql = $@"
                select * from (
                select
                T.*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,{needCombineColumn}
                ,T.事件状态2 事件状态
                --,CASE WHEN(T.事件状态2 = '待处理' and T.更新时间 != T.上报时间) THEN '处理中' ELSE T.事件状态2 END as 事件状态
                from({selectEvevtSql}) T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
            ) newTable ";



            selectEvevtSql += " where 1=1 ";

            if (!string.IsNullOrWhiteSpace(station))
            {
                // With sameStation "1" and a user, the station text is ignored and the user's own
                // stations from GetStation are used. A user with no stations gets no station
                // filter.
                if (!string.IsNullOrEmpty(sameStation) && sameStation == "1" && !string.IsNullOrEmpty(userID))
                {
                    Results<string> results = WorkFlowManageOper.GetStation(userID, "", "");
                    if (results.getMe.Count > 0)
                    {
                        List<string> stations = new List<string>();
                        results.getMe.ForEach(s =>
                        {
                            // Matching ",s," against the comma-wrapped 上报站点 list hits whole
                            // entries only.
                            stations.Add("上报站点 LIKE '%," + EscapeSqlValue(s) + ",%'");
                        });
                        selectEvevtSql += " AND (" + string.Join(" OR ", stations) + ")";
                    }
                }
                else
                {
                    selectEvevtSql += " and (";
                    // Otherwise each comma piece of station is a substring match on 处理站点, joined
                    // with OR.
                    for (int i = 0; i < station.Split(',').Length; i++)
                    {
                        selectEvevtSql += " 处理站点 like '%" + EscapeSqlValue(station.Split(',')[i]) + "%'";
                        if ((i + 1) == station.Split(',').Length) break;
                        selectEvevtSql += " or";
                    }
                    selectEvevtSql += ")";
                }
            }

            if (!string.IsNullOrWhiteSpace(businessType))
            {
                selectEvevtSql += " and 业务类型 in (" + string.Join(",", businessType.Split(',').Select(a => { return $"'{EscapeSqlValue(a)}'"; })) + ") ";
            }
            // Filters on the status exposed by the outer select.
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                selectEvevtSql += " and 事件状态 in (" + string.Join(",", eventState.Split(',').Select(a => { return $"'{EscapeSqlValue(a)}'"; })) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // All {0} receive the same escaped keyword. With summayMax 2, the condition also
                // checks 摘要0 and 摘要1.
                string eventInfoSql = " and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'";
                for (int i = 0; i < summayMax; i++)
                {
                    eventInfoSql += " or 摘要" + i + " like '%{0}%'";
                }
                eventInfoSql += ")";
                selectEvevtSql += string.Format(eventInfoSql, EscapeSqlValue(eventInfo));
            }

            if (!string.IsNullOrEmpty(eventName))
            {
                selectEvevtSql += " and 事件名称 in (" + string.Join(",", eventName.Split(',').Select(a => { return $"'{EscapeSqlValue(a)}'"; })) + ") ";
            }

            if (!string.IsNullOrEmpty(reportDepart))
            {
                selectEvevtSql += " and 上报人部门 in (" + string.Join(",", reportDepart.Split(',').Select(a => { return $"'{EscapeSqlValue(a)}'"; })) + ")";
            }

            if (!string.IsNullOrEmpty(reporter))
            {
                selectEvevtSql += " and 上报人名称 = '" + EscapeSqlValue(reporter) + "'";
            }

            // The range is inclusive at both ends and applies only when both bounds are given.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                selectEvevtSql += " and 上报时间 >= '" + EscapeSqlValue(dateFrom) + "' and 上报时间 <= '" + EscapeSqlValue(dateTo) + "'";
            }

            // Null 是否删除 counts as not deleted.
            selectEvevtSql += " and (是否删除 is null or 是否删除 <> 1)";

            return selectEvevtSql;
        }
    }
}
