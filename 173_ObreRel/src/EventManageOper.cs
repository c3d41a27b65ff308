/*
 * Builds SQL text, runs it through DatabaseHelper and maps the rows into EventItem and CaseItem
 * lists for two views: a user's reported patrol events and the cases a user has already handled.
 * GetEventInfoList queries one patrol event table with optional filters. GetCurrentUserDoneBox
 * gets its query from GetDoneBoxSql, counts the rows, optionally pages the query, runs it and
 * builds each case's summary text. GetDoneBoxSql first reads the event configuration to build a
 * UNION ALL over each event's main table, and it can add a column to those tables. Filter text is
 * spliced into the SQL after EscapeSqlValue doubles its single quotes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Robot;
using CityServer.Lawer;
using TelnoDex;
using CityServer.LogManager;

namespace ObreRel
{
    /// <summary>
    /// Neither query method throws to its caller. Both report through out statusCode, which is
    /// "0000" on success and "1004" on any failure or empty result, and errMsg carries the text.
    /// </summary>
    public class EventManageOper
    {
        #region 工程问题上报

        /// <summary>
        /// 获取当前用户上报列表
        /// </summary>
        /// <param name="reporterID">上报人ID</param>
        /// <param name="dateFrom">开始时间</param>
        /// <param name="dateTo">结束时间</param>
        /// <param name="eventType">事件类型</param>
        /// <returns></returns>
        public List<EventItem> GetEventInfoList(string reporterID, string dateFrom, string dateTo, string eventType,string eventClass, string eventInfo
                                                , out string statusCode, out string errMsg)
        {
            // Defaults are set before the try so the out parameters are assigned on every return
            // path.
            statusCode = "0000";
            errMsg = "";
            List<EventItem> lstResult = new List<EventItem>();

            try
            {
                // The base query always leaves out events whose type is '管网普查' and keeps rows
                // whose EXIST flag is 1 or null. Every optional filter below is appended as
                // another AND clause.
                string strSql = @"select eventTb.ID
                                    ,eventTb.EVENTCODE
                                    ,eventTb.EVENTSOURCE
                                    ,eventTb.EVENTSTATE
                                    ,eventTb.EVENTTYPE
                                    ,eventTb.EVENTCLASS
                                    ,eventTb.POSITION
                                    ,eventTb.DISTRICTNAME
                                    ,eventTb.USERCODE
                                    ,eventTb.USERTEL
                                    ,eventTb.USERNAME
                                    ,eventTb.ADDRESS
                                    ,eventTb.DESCRIPTION
                                    ,eventTb.IMAGES
                                    ,eventTb.AUDIOS
                                    ,eventTb.REPORTERID
                                    ,eventTb.REPORTERNAME
                                    ,eventTb.REPORTERGROUP
                                    ,eventTb.REPORTTIME
                                    ,eventTb.REASON
                                    from CIV_GD_PATROLEVENT eventTb 
                                    where EVENTTYPE <> '管网普查' and (EXIST=1 or EXIST is null) ";

                if (!string.IsNullOrWhiteSpace(eventType))
                {
                    // Type and class values are trimmed before matching. An all-whitespace value
                    // adds no filter at all.
                    strSql += " and EVENTTYPE= '" + EscapeSqlValue(eventType.Trim()) + "'";
                }
                if (!string.IsNullOrWhiteSpace(eventClass))
                {
                    strSql += " and EVENTCLASS= '" + EscapeSqlValue(eventClass.Trim()) + "'";
                }

                if (!string.IsNullOrWhiteSpace(reporterID))
                {
                    // reporterID is matched exactly as given, without trimming.
                    strSql += " and REPORTERID= '" + EscapeSqlValue(reporterID) + "'";
                }
                if (!string.IsNullOrWhiteSpace(eventInfo))
                {
                    // The one keyword is searched as a substring in five columns at once. Example:
                    // "泵" adds "EventCode like '%泵%' or ADDRESS like '%泵%' …" inside one
                    // parenthesised OR group.
                    strSql += string.Format(@" and (EventCode like '%{0}%' or ADDRESS like '%{0}%' or DESCRIPTION like '%{0}%' or REPORTERNAME like '%{0}%' or EVENTCLASS like '%{0}%')", EscapeSqlValue(eventInfo.Trim()));
                }

                //判断时间是否输入：输入时间做条件查询
                if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
                {
                    // The time filter applies only when both dates are given; a single date is
                    // ignored. A string that fails TryParse leaves DateTime.MinValue in place.
                    DateTime dtFrom = new DateTime();
                    DateTime dtTo = new DateTime();
                    DateTime.TryParse(dateFrom, out dtFrom);
                    DateTime.TryParse(dateTo, out dtTo);
                    // Adding one day with a strict "<" keeps every report made on the dateTo day
                    // itself. For a dateTo of day D, the bound becomes midnight of D+1. The lower
                    // bound is also strict, so a report stamped exactly at dtFrom's midnight is
                    // excluded.
                    dtTo = dtTo.AddDays(1);
                    // Both bounds are written with DateTime.ToString(), which uses the current
                    // culture's default format. The database must therefore accept that format as
                    // a date literal.
                    strSql += string.Format(" and REPORTTIME > '{0}' and REPORTTIME < '{1}'", dtFrom.ToString(), dtTo.ToString());
                }

                DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(strSql);

                // An empty result is treated the same as a failed query. The caller gets an empty
                // list, status "1004" and a message asking for a database update.
                if (dt == null || dt.Rows.Count < 1)
                {
                    statusCode = "1004";
                    errMsg = "EX31004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                    return lstResult;

                }
                #region 解析为实体对象
                foreach (DataRow row in dt.Rows)
                {
                    EventItem item = new EventItem();
                    // ID is converted strictly, so a null ID throws and lands in the catch below.
                    item.ID = Convert.ToInt32(row["ID"]);
                    item.EventCode = row["EventCode"].ToString();
                    item.EventSource = row["EventSource"].ToString();
                    item.DistrictName = Convert.ToString(row["DistrictName"]);
                    item.Address = Convert.ToString(row["Address"]);
                    item.UserCode = Convert.ToString(row["UserCode"]);
                    item.UserTel = Convert.ToString(row["UserTel"]);
                    item.UserName = Convert.ToString(row["UserName"]);
                    item.Audios = Convert.ToString(row["Audios"]);
                    item.Description = Convert.ToString(row["Description"]);
                    item.EventClass = Convert.ToString(row["EventClass"]);
                    item.EventState = Convert.ToString(row["EventState"]);
                    item.EventType = Convert.ToString(row["EventType"]);
                    item.Images = Convert.ToString(row["Images"]);
                    item.Position = Convert.ToString(row["Position"]);

                    int intReporterID = 0;
                    // A ReporterID that is null or not numeric becomes 0 instead of failing the
                    // row.
                    int.TryParse(row["ReporterID"].ToString(), out intReporterID);
                    item.ReporterID = intReporterID;
                    item.ReporterName = Convert.ToString(row["ReporterName"]);
                    item.ReporterGroup = Convert.ToString(row["ReporterGroup"]);

                    DateTime dtTime = new DateTime();
                    // A ReportTime that cannot be parsed becomes DateTime.MinValue, which is shown
                    // as "0001-01-01 00:00:00".
                    DateTime.TryParse(row["ReportTime"].ToString(), out dtTime);
                    item.ReportTime = String.Format("{0:yyyy-MM-dd HH:mm:ss}", dtTime);
                    item.Reason = Convert.ToString(row["Reason"]);

                    lstResult.Add(item);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // The list is still returned here, so the caller may receive the rows mapped
                // before the exception together with status "1004".
                statusCode = "1004";
                errMsg = ex.Message;
            }
            return lstResult;
        }
        
        #endregion
        /// <summary>
        /// 获取当前人员已办箱的案件列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public List<CaseItem> GetCurrentUserDoneBox(string userID, int pageSize, int pageIndex, string sortFields, string direction, string sysType, string eventType, string businessType, string flowName, string flowNodeName, string eventState, string eventInfo,
                                                    string dateFrom, string dateTo, string caseState, out int totalNum, out string statusCode, out string errMsg)
        {
            // The done box returns an empty list with status "0000" when no query could be built,
            // but null on query or mapping failure.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<CaseItem> lstResult = new List<CaseItem>();

            //组合SQL
            string strSql = GetDoneBoxSql(userID, sysType, eventType, businessType, flowName, flowNodeName, eventState, eventInfo, dateFrom, dateTo,caseState);
            // GetDoneBoxSql returns "" when no event configuration matches the user and the
            // filters. That case counts as a successful, empty result.
            if (string.IsNullOrEmpty(strSql))
            {
                return lstResult;
            }
            // The total is counted on the unpaged query, so totalNum covers all matching cases and
            // not just the current page.
            totalNum = DatabaseHelper.Instance.GetRecordCount(strSql, out errMsg);

            DataTable dt;
            // Paging applies only when pageSize and pageIndex are both positive and a sort field
            // is given; otherwise every row is returned. Example: pageSize 20 and pageIndex 3 give
            // startIndex 41 and endIndex 61. Descending order is chosen only when direction is
            // exactly "desc".
            if(pageSize>0 && pageIndex>0 && !string.IsNullOrWhiteSpace(sortFields)){
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;
                strSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql, sortFields, startIndex, endIndex, direction == "desc" ? true : false);
            }
            
            // errMsg goes in by ref. Any non-empty value after this call, as well as a null table,
            // is treated as failure.
            dt = DatabaseHelper.Instance.ExecuteDataTable(strSql, ref errMsg);

            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            try
            {
                // Summary field names are looked up once per event name during this call. Later
                // rows with the same event name reuse the cached list instead of calling
                // EventMethod again.
                Dictionary<string, List<string>> dicEventAndSummaryInfo=new Dictionary<string,List<string>>();
                for (int ri = 0; ri < dt.Rows.Count; ri++)
                {
                    DataRow row = dt.Rows[ri];
                    CaseItem item = new CaseItem();

                    item.CaseNo = DBTool.ToString(row["案件编号"]);
                    item.EventCode = DBTool.ToString(row["事件编号"]);
                    item.EventState = DBTool.ToString(row["事件状态"]);
                    item.EventName = DBTool.ToString(row["事件名称"]);
                    item.Station = DBTool.ToString(row["处理站点"]);
                    item.ReportTime = DBTool.ToDateString(row["上报时间"]);
                    item.ReporterName = DBTool.ToString(row["上报人名称"]);
                    item.ReporterDepart = DBTool.ToString(row["上报人部门"]);
                    item.XY = DBTool.ToString(row["坐标位置"]);
                    item.StepID = DBTool.ToString(row["ID0"]);
                    item.FlowName = DBTool.ToString(row["流程名称"]);
                    item.FlowID = DBTool.ToString(row["流程ID"]);
                    item.ActiveID = DBTool.ToString(row["活动ID"]);
                    item.UnderTakeTime = DBTool.ToDateString(row["承办时间"]);
                    item.Direction = DBTool.ToString(row["移交方向"]);
                    item.BusinessType = DBTool.ToString(row["业务类型"]);
                    item.FinishTime = DBTool.ToDateString(row["办结时间"]);
                    item.NextStepID = DBTool.ToString(row["下一步ID0"]);
                    item.IsOver = DBTool.ToString(row["是否结束"]);
                    item.ActiveName = DBTool.ToString(row["节点名称"]);

                    //如果是驳回回去的，节点名称会为空，这时候在流程状态表中重新取节点名称
                    if (string.IsNullOrEmpty(item.ActiveName) && item.IsOver != "1")
                    {
                        string nodeSql = @"select [活动名称] from [FLOWDOINGCASE] 
                                      where [案件编号]='" + item.CaseNo + "' order by ID0 desc";
                        item.ActiveName = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(nodeSql));
                    }

                    // The undertake nodes are looked up for each row separately, by case number
                    // and the requesting user.
                    item.UndertakeNodes = FlowMethod.GetUndertakeNodesByUserID(item.CaseNo, userID);


                    List<string> lstSummaryInfo= new List<string>();
                    if (!dicEventAndSummaryInfo.ContainsKey(item.EventName))
                    {
                        lstSummaryInfo = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName, "");
                        dicEventAndSummaryInfo.Add(item.EventName, lstSummaryInfo);
                    }
                    else
                        lstSummaryInfo = dicEventAndSummaryInfo[item.EventName];
                    
                    //摘要拼接
                    var str = lstSummaryInfo[0].Split(',');

                    for (var i = 0; i < str.Length; i++)
                    {
                        string strSummaryValue = dt.Rows[ri]["摘要" + i].ToString();
                        // A blank summary value is skipped together with its label, so the
                        // remaining labels stay paired with their own values.
                        if (string.IsNullOrWhiteSpace(strSummaryValue))
                        {
                            continue;
                        }
                        item.Summary += dt.Rows[ri]["摘要" + i].ToString() + " — ";

                        item.SummaryDetail += str[i] + "：" + dt.Rows[ri]["摘要" + i].ToString() + "&emsp;";
                    }
                    int intLastSplitIndex = 0;
                    // Each detail entry ends with "&emsp;", which is six characters long. If the
                    // last '&' in the trimmed text starts a six-character tail, that trailing
                    // separator is removed. Example: "长度：5&emsp;" becomes "长度：5".
                    intLastSplitIndex = item.SummaryDetail.Trim().LastIndexOf('&');
                    if (intLastSplitIndex >= 0)
                    {
                        string strTmp = item.SummaryDetail.Trim().Substring(intLastSplitIndex);
                        if (strTmp.Length == 6)
                        {
                            item.SummaryDetail = item.SummaryDetail.Remove(intLastSplitIndex).Trim();
                        }
                    }
                    // Each summary value is followed by " — ". If the trimmed text ends with that
                    // dash, it is cut off and the rest is trimmed. Example: "A — B — " becomes "A
                    // — B".
                    intLastSplitIndex = item.Summary.Trim().LastIndexOf('—');
                    if (intLastSplitIndex >= 0)
                    {
                        string strTmp = item.Summary.Trim().Substring(intLastSplitIndex);
                        if (strTmp.Length == 1)
                        {
                            item.Summary = item.Summary.Remove(intLastSplitIndex).Trim();
                        }
                    }

                    item.DoingPage = DBTool.ToString(row["办理页面"]);
                    item.MobileDoingPage = DBTool.ToString(row["手持办理页面"]);

                    item.CloseEvent = DBTool.ToInt(row["关闭事件"]);
                    item.BusinessCode = DBTool.ToString(row["业务编码"]);
                    item.EventMainTable = DBTool.ToString(row["事件主表"]);
                    item.FieldGroup = DBTool.ToString(row["字段集"]);
                    item.SummaryField = DBTool.ToString(row["摘要字段"]);
                    item.EventPurview= DBTool.ToString(row["事件权限"]);
                    item.IsCreate = DBTool.ToString(row["是否发起"]);
                    item.IsReport = DBTool.ToString(row["是否上报"]);

                    lstResult.Add(item);
                }
            }
            catch (Exception)
            {
                // Any mapping exception discards the partial list and returns null, with status
                // "1004".
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            return lstResult;
        }

        /// <summary>
        /// The query is built in stages. First the event configurations reachable through flows the
        /// user has undertaken are read. Their main tables are then unioned with a fixed column
        /// set. Next the union is joined to the flow state, the user's latest done step and the
        /// next open step. Finally the caller's filters are applied around that join.
        /// </summary>
        public static string GetDoneBoxSql(string userID, string sysType, string eventType = "", string businessType = "", string flowName = "", string flowNodeName = "", string eventState = "", string eventInfo = "",
                                                    string dateFrom = "", string dateTo = "",string caseState="")
        {
            string strErrMsg = "";
            // {0} inside the join is a placeholder filled by the string.Format below, either with
            // a flow-name filter on t2 or with nothing. The subquery t3 limits events to flows in
            // which the user appears as 承办人ID.
            string strSql=@"
                select distinct t1.* from 
                工单事件配置表 t1 join
                工单事件流程配置表 t2 on t1.事件名称 = t2.事件名称 {0}
                join 
                (
	                select distinct FLOWCTRLTBL.流程名称 
	                from LANDFLOWGLOB join FLOWCTRLTBL on LANDFLOWGLOB.流程ID = FLOWCTRLTBL.流程ID
	                where 承办人ID = '" + EscapeSqlValue(userID) + "') t3 on t2.流程名称 = t3.流程名称 where 1=1 ";

            if (!string.IsNullOrEmpty(flowName))
            {
                // Comma-separated values turn into a quoted IN list. Example: "A,B" gives " and
                // t2.流程名称 in ('A','B')".
                strSql = string.Format(strSql, " and t2.流程名称 in (" + string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ")");
            }
            else
            {
                strSql = string.Format(strSql, "");
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                strSql += string.Format(" and t1.业务类型 in ({0})", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                strSql += string.Format(" and t1.事件名称 in ({0})", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a)))));
            }
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                // "业务系统" keeps events whose 事件权限 does not contain ",工程管理". Any other value
                // requires ",value" inside 事件权限, so a matching entry must be preceded by a comma
                // in the stored text.
                switch (sysType)
                {
                    case ("业务系统"):
                        strSql += " and t1.事件权限 not like '%,工程管理%'";
                        break;

                    case ("工程管理"):
                        strSql += string.Format(" and t1.事件权限 like '%,{0}%'", sysType);
                        break;

                    default:
                        strSql += string.Format(" and t1.事件权限 like '%,{0}%'", EscapeSqlValue(sysType));
                        break;
                }
            }


            DataTable tbleventconfig = DatabaseHelper.Instance.ExecuteDataTable(strSql);
            // No matching configuration means there is nothing to union, and the empty string
            // tells the caller to return an empty list.
            if (tbleventconfig == null || tbleventconfig.Rows == null || tbleventconfig.Rows.Count < 1) return "";

            // Every UNION ALL branch must have the same number of columns. Each branch therefore
            // gets as many 摘要 columns as the longest summary-field list. Example: configurations
            // with "a,b" and "c,d,e" give 3, and the first branch pads 摘要2 with ''. An empty 摘要字段
            // still counts as 1, because Split returns one empty element.
            int maxSummaryLength = 0;
            foreach (DataRow row in tbleventconfig.Rows)
            {
                int summaryCount = (row["摘要字段"].ToString()).Split(',').Length;
                maxSummaryLength = Math.Max(summaryCount, maxSummaryLength);
            }

            // This fixed column list must match the one repeated at each "union all" below, so
            // that all branches line up.
            strSql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";

            List<string> lstAllTableName = new List<string>();
            for (int i = 0; i < tbleventconfig.Rows.Count; i++)
            {
                DataRow row = tbleventconfig.Rows[i];
                string[] selectField = row["摘要字段"].ToString().Split(',');

                // The field configuration is joined with information_schema.columns to get the
                // real DATA_TYPE of each summary field in this event's main table.
                var sqlMetaData = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", row["事件主表"].ToString());

                if (selectField.Length > 0)
                    sqlMetaData += " and 字段名 in (" + string.Join(",", selectField.Select(a => string.Format("'{0}'", EscapeSqlValue(a)))) + ")";

                DataTable detailTable = DatabaseHelper.Instance.ExecuteDataTable(sqlMetaData);

                // Positions past this event's own field list, and blank field names, become
                // empty-string columns so the branch keeps the shared width.
                for (int j = 0; j < maxSummaryLength; j++)
                {
                    bool exeflag = false;
                    if (selectField.Length <= j || selectField[j] == "")
                    {
                        strSql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        for (int k = 0; k < detailTable.Rows.Count; k++)
                        {
                            if (detailTable.Rows[k]["字段名"].ToString().Equals(selectField[j]))
                            {
                                // Date and datetime fields use CONVERT style 20, which gives
                                // yyyy-mm-dd hh:mi:ss. Every other field is also cast to
                                // varchar(500), so each 摘要 column is text in every branch.
                                if (detailTable.Rows[k]["DATA_TYPE"].ToString().Equals("datetime") || detailTable.Rows[k]["DATA_TYPE"].ToString().Equals("date"))
                                {
                                    strSql += ", convert(varchar(500)," + selectField[j] + ",20) as 摘要" + j;
                                }
                                else
                                {
                                    strSql += ", convert(varchar(500)," + selectField[j] + ") as 摘要" + j;
                                }
                                exeflag = true;
                                break;
                            }
                        }

                        // A summary field that is missing from the metadata, or not a real column
                        // of the table, also becomes an empty-string column.
                        if (!exeflag)
                        {
                            strSql += ",'' as 摘要" + j;
                        }
                    }
                }

                // Both the select list and the filter below refer to 是否删除. So the int column is
                // added to the main table when it is missing, which means building this query can
                // change the schema.
                if (!DatabaseHelper.Instance.ExistColumn(row["事件主表"].ToString(), "是否删除", ref strErrMsg))
                {
                    bool res = DatabaseHelper.Instance.InsertColumn(new string[] { row["事件主表"].ToString() }, new string[] { "是否删除" }, new[] { "int" }, ref strErrMsg);
                }
                // Each branch reads only rows of its own event name and skips rows marked deleted
                // (是否删除 = 1).
                strSql += " from " + row["事件主表"].ToString() + " where 事件名称 = '" + row["事件名称"].ToString() + "'";
                strSql += " and (是否删除 is null or 是否删除 <> 1)"; 
                // The "union all" prefix is added before every branch except the first. As a
                // result, the text never ends with a dangling union.
                if (i + 1 < tbleventconfig.Rows.Count)
                {
                    strSql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
                }
            }


            // doneStep keeps, for each case, the user's newest LANDFLOWGLOB step by ID0 that has
            // 已办事件 and is historical or not current. nextStep keeps the newest open step (current,
            // not historical, not finished) whose PRESTEP is that done step. Because nextStep and
            // flowNode are left joins, 下一步ID0 and 节点名称 are null when no step follows. Only cases
            // with a non-empty event code and 是否结束 of 0 or 1 remain; {1} receives "" and {2}
            // receives the user ID.
            strSql = string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            , flowCtrl.流程名称, flowNode.节点名称, doneStep.ID0, doneStep.案件编号, doneStep.流程ID
            , doneStep.活动ID, doneStep.承办人ID, doneStep.承办时间, doneStep.办结时间, doneStep.移交方向
            , flowNode.节点类型, flowNode.节点ID, nextStep.ID0 as 下一步ID0, caseJoin.是否结束
            , config.办理页面,config.手持办理页面,config.关闭事件
            from ({0}) T 
            JOIN [工单流程状态表] caseJoin on caseJoin.[事件编号] = T.[事件编号] and T.事件名称 = caseJoin.事件名称
            JOIN 工单事件配置表 eventConfig ON eventConfig.事件名称 = T.事件名称
            JOIN 工单流程配置表 config on config.流程名称 = caseJoin.流程名称
            JOIN (SELECT * FROM ( SELECT *, rid = ROW_NUMBER () OVER ( partition BY 案件编号 ORDER BY ID0 DESC ) FROM LANDFLOWGLOB WHERE ( 现状标志 <> 1 OR 历史标志 <> 0 ) AND 承办人ID = '{2}' AND 已办事件 IS NOT NULL) t WHERE rid = 1 ) doneStep on caseJoin.[工单编号] = doneStep.案件编号 AND ( doneStep.现状标志 <> 1 OR doneStep.历史标志 <> 0 ) AND doneStep.承办人ID = '{2}' 
            JOIN FLOWCTRLTBL flowCtrl ON doneStep.流程ID = flowCtrl.流程ID 
            LEFT HASH JOIN (SELECT * FROM ( SELECT *, rid = ROW_NUMBER () OVER ( partition BY 案件编号 ORDER BY ID0 DESC ) FROM LANDFLOWGLOB WHERE ( 现状标志 = 1 AND 历史标志 <> 1 AND 办结时间 is null )) t WHERE rid = 1) nextStep on nextStep.PRESTEP = doneStep.ID0 and nextStep.案件编号 = doneStep.案件编号
            LEFT JOIN FLOWNODE flowNode ON nextStep.流程ID = flowNode.流程ID AND nextStep.活动ID = flowNode.活动ID 
            where T.[事件编号] != '' and (caseJoin.是否结束=1 or caseJoin.是否结束=0) ", strSql, "", EscapeSqlValue(userID));

            if (!string.IsNullOrWhiteSpace(flowName))
            {
                strSql += string.Format(" and flowCtrl.流程名称 in ({0})", string.Join(",", (flowName.Split(',').Select(a => string.Format("'{0}'", EscapeSqlValue(a))))));
            }
            // flowNodeName is matched against the next open step's node name, not the node the
            // user completed.
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                strSql += string.Format(" and flowNode.节点名称 = '{0}'", EscapeSqlValue(flowNodeName));
            }

            // The outer select turns every output column, including the 摘要 aliases, into a plain
            // column of mainTable. That way the filters below can refer to them by name.
            strSql = string.Format("select * from ({0}) mainTable where 1=1 ", strSql);

            if (!string.IsNullOrWhiteSpace(eventState))
            {
                var arr = eventState.Split(',');
                var strSb = "";
                foreach (var str in arr)
                    strSb += string.Format("'{0}',", EscapeSqlValue(str));
                strSql += string.Format(" and 事件状态 in ({0})", strSb.TrimEnd(','));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                // Leading and trailing '-' characters and spaces are stripped from the keyword. It
                // is then searched in the fixed columns and in each 摘要0 to 摘要n-1, all inside one
                // parenthesised OR group. Example: with maxSummaryLength 2 the group ends "… or
                // 摘要0 like '%k%' or 摘要1 like '%k%')".
                strSql += string.Format(" and (事件编号 like '%{0}%' or 案件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'", EscapeSqlValue(eventInfo.Trim(new char[] { '-' }).Trim()));
                string sumSearch = "";
                for (int i = 0; i < maxSummaryLength; i++)
                    sumSearch += string.Format(" or 摘要" + i + " like '%{0}%'", EscapeSqlValue(eventInfo.Trim(new char[] { '-' }).Trim()));
                strSql += sumSearch + ")";
            }

            //判断时间是否输入：输入时间做条件查询
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime dtFrom = new DateTime();
                DateTime.TryParse(dateFrom, out dtFrom);
                DateTime dtRealDateTo = ToolMethod.GetRightDateTo(dateTo);
                strSql += string.Format(" and 办结时间 >= '{0}' and 办结时间 <= '{1}'", dtFrom.ToString(), dtRealDateTo.ToString());
            }
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                // Only entries that parse as integers are kept, and they are written unquoted.
                // Example: "1, x,0" gives "in (1,0)". If no entry survives, no filter is added.
                var caseStates = caseState.Split(',').Select(s => s.Trim()).Where(s => { int n; return int.TryParse(s, out n); }).ToArray();
                if (caseStates.Length > 0)
                {
                    strSql += string.Format(" and 是否结束 in ({0})", string.Join(",", caseStates));
                }
            }
            
            return strSql;
        }

        private static string EscapeSqlValue(string value)
        {
            // Doubling each single quote keeps the value inside its SQL string literal. A null
            // value is returned unchanged as null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
