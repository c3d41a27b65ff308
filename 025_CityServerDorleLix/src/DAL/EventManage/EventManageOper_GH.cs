/*
 * Builds and runs the SQL for two paged event overviews, then maps the rows into list items. For
 * the PT list, GetPTEventOverviewSqlMain reads 工单事件配置表 and joins one SELECT per configured event
 * table with UNION ALL. It wraps that in the config join and the filters, then left-joins
 * CIV_TOUCHPASS. GetPTEventOverviewSql adds optional pinned-first paging and per-event handler
 * text. GetPTEventOverviewWithPaging counts the unpaged query, fetches the page and adds
 * CIV_TOUCHPASS_TEST results to each row. GetSGEventOverviewWithPaging follows the same count,
 * page and map order with the SG builders and follow-up records, and both share
 * NormalizeSortFields and EscapeSqlLiteral.
 */
namespace CityServer.DorleLix.DAL.EventManage
{
    using BllCaseManageDll;
    using Robot;
    using CityServer.Lawer;
    using DBTool = CityServer.Lawer.DBTool;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Peldavia.MapGISCitySvr.Patrol;
    using Peldavia.MapGISCitySvr.Standard;
    using TelnoDex;
    using TalreLiaManage;
    using Peldavia_MapGISCitySvr_Patrol;

    internal partial class EventManageOper_GH
    {
        /// <summary>
        /// Returns one page of PT events and the unpaged row total through totalNum. statusCode is
        /// "0000" on success, including the empty case, and "1004" or "2001" with a null list when
        /// a query fails. The SQL is built twice: once unpaged for counting, then again inside
        /// GetPTEventOverviewSql with the paging bounds.
        /// </summary>
        public List<EventItemNew> GetPTEventOverviewWithPaging(int pageSize, int pageNum, string sortFields, string direction, string userID, string station, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, string userName, string ptEventState, out int totalNum, out string statusCode, out string errMsg)
        {
            // totalNum stays 0 when no configured event table matches the filters and the method
            // returns early.
            totalNum = 0;
            string pagedSql = "";
            string sql = GetPTEventOverviewSqlMain(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, userName, ptEventState);
            // GetPTEventOverviewSqlMain returns "" when no config row passes its permission
            // filters. This is reported as a successful empty result, not as an error.
            if (string.IsNullOrEmpty(sql))
            {
                statusCode = "0000";
                errMsg = "";
                return new List<EventItemNew>();
            }

            // The count runs on the unpaged SQL, so totalNum is the number of filtered rows across
            // all pages.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            // Sort entries that fail the pattern in NormalizeSortFields are dropped. If every
            // entry is dropped, sortFields becomes empty and the unpaged branch below is taken,
            // even when pageSize and pageNum are positive.
            sortFields = NormalizeSortFields(sortFields);

            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Row bounds are 1-based. For pageSize 20 and pageNum 3, startNum is 41 and endNum
                // is 61, one past the page's last row number 60.
                int startNum = pageSize * (pageNum - 1) + 1;
                int endNum = pageSize * pageNum + 1;
                pagedSql = GetPTEventOverviewSql(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, userName, ptEventState, sortFields, startNum, endNum, direction);
            }
            else
            {
                // Without usable paging input, every filtered row is fetched and no pinned-first
                // ordering is applied.
                pagedSql = GetPTEventOverviewSql(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, userName, ptEventState);
            }

            // errMsg is overwritten here, so any message from the count query is discarded.
            DataTable mainDt = DatabaseHelper.Instance.ExecuteDataTable(pagedSql, out errMsg);
            if (mainDt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            // The whole test table is loaded once and then filtered in memory for each event,
            // instead of querying once per row.
            string ptTestSql = "select * from CIV_TOUCHPASS_TEST ";
            DataTable ptTestDt = DatabaseHelper.Instance.ExecuteDataTable(ptTestSql, out errMsg);
            if (!string.IsNullOrWhiteSpace(errMsg))
            {
                statusCode = "2001";
                errMsg = "EX2001:" + errMsg;
                return null;
            }

            List<EventItemNew> eventItemList = new List<EventItemNew>();
            for (int i = 0; i < mainDt.Rows.Count; i++)
            {
                EventItemNew eventItem = new EventItemNew();
                // The column names read below are the aliases produced by
                // GetPTEventOverviewSqlMain and GetPTEventOverviewSql. Renaming one there requires
                // the same change here.
                eventItem.ID = DBTool.ToInt(mainDt.Rows[i]["ID"]);
                eventItem.EventName = mainDt.Rows[i]["事件名称"].ToString();
                eventItem.EventCode = mainDt.Rows[i]["事件编号"].ToString();
                // This runs once per row, so its cost grows with the page size.
                eventItem.IsRelatedCase = EventMethod.GetEventRelatedCaseFlag(eventItem.EventCode);
                eventItem.EventState = mainDt.Rows[i]["事件状态"].ToString();
                eventItem.ReporterName = mainDt.Rows[i]["上报人名称"].ToString();
                eventItem.ReporterDepart = mainDt.Rows[i]["上报人部门"].ToString();
                // Stations are stored wrapped in commas so that the LIKE '%,name,%' filter can
                // match whole names. Trimming turns ",A,B," into "A,B" for display.
                eventItem.ReportStation = mainDt.Rows[i]["上报站点"].ToString().Trim(new char[]{','});
                eventItem.DealStation = mainDt.Rows[i]["处理站点"].ToString();
                eventItem.DealInfo = mainDt.Rows[i]["承办人信息"].ToString();
                eventItem.BizCode = mainDt.Rows[i]["业务编码"].ToString();
                eventItem.BusinessType = mainDt.Rows[i]["业务类型"].ToString();
                eventItem.EventMainTable = mainDt.Rows[i]["事件主表"].ToString();
                eventItem.FieldGroup = mainDt.Rows[i]["字段集"].ToString();
                eventItem.SummaryField = mainDt.Rows[i]["摘要字段"].ToString();
                eventItem.IsCreate = mainDt.Rows[i]["是否发起"].ToString();
                eventItem.IsReport = mainDt.Rows[i]["是否上报"].ToString();
                eventItem.UpdateState = mainDt.Rows[i]["更新状态"].ToString().Trim(new char[]{','});
                eventItem.XY = mainDt.Rows[i]["坐标位置"].ToString().Trim(new char[]{','});
                eventItem.PtTime = mainDt.Rows[i]["碰通日期"].ToString().Trim(new char[]{','});
                eventItem.ProjectName = mainDt.Rows[i]["工程名称"].ToString().Trim(new char[]{','});
                eventItem.ProjectPosition = mainDt.Rows[i]["施工地点"].ToString().Trim(new char[]{','});
                eventItem.TestingPeople = mainDt.Rows[i]["检测人员"].ToString().Trim(new char[]{','});
                eventItem.FmState = mainDt.Rows[i]["阀门反馈状态"].ToString().Trim(new char[]{','});
                eventItem.TyState = mainDt.Rows[i]["调压器反馈状态"].ToString().Trim(new char[]{','});
                eventItem.SameDayTesting = mainDt.Rows[i]["二十四小时检测"].ToString().Trim(new char[]{','});
                eventItem.AweekTesting = mainDt.Rows[i]["一周复检"].ToString().Trim(new char[]{','});
                eventItem.SGD = mainDt.Rows[i]["施工单位"].ToString().Trim(new char[]{','});
                eventItem.YLJZ = mainDt.Rows[i]["压力级制"].ToString().Trim(new char[]{','});
                eventItem.GJ = mainDt.Rows[i]["管径"].ToString().Trim(new char[]{','});
                eventItem.CZ = mainDt.Rows[i]["材质"].ToString().Trim(new char[]{','});
                eventItem.BZ = mainDt.Rows[i]["备注"].ToString().Trim(new char[]{','});
                eventItem.projectNo = mainDt.Rows[i]["工程编号"].ToString().Trim(new char[]{','});
                // Unlike the neighbouring PT columns, 检测状态 is copied without trimming commas.
                eventItem.ptjczt = mainDt.Rows[i]["检测状态"].ToString();

                // Only events whose flag is exactly "1" get the 24-hour test details. Otherwise
                // DRJCR, DRJCSJ and DRJCZT stay unset.
                if (eventItem.SameDayTesting == "1")
                {//二十四小时检测
                    DataRow[] rows = null;
                    try
                    {
                        // The event code is placed inside a DataTable filter expression in single
                        // quotes. When several test rows match, only the first one returned is
                        // used.
                        rows = ptTestDt.Select(" 事件编号 = '" + eventItem.EventCode + "' and 检测类别 = '24小时检测' ");
                    }
                    catch (Exception)
                    { }
                    if (rows.Count() > 0)
                    {
                        // 这里根据eventcode 找到对应的data row
                        eventItem.DRJCR = rows[0]["检测人员"].ToString();
                        eventItem.DRJCSJ = rows[0]["检测日期"].ToString();
                        eventItem.DRJCZT = rows[0]["检测状态"].ToString();
                    }
                }
                // This uses the same lookup as the 24-hour block, keyed on the one-week recheck
                // category, and fills the YZ fields.
                if (eventItem.AweekTesting == "1")
                {//一周复检
                    DataRow[] rows2 = null;
                    try
                    {
                        rows2 = ptTestDt.Select(" 事件编号 = '" + eventItem.EventCode + "' and 检测类别 = '一周复检' ");
                    }
                    catch (Exception)
                    { }
                    if (rows2.Count() > 0)
                    {
                        eventItem.YZJCR = rows2[0]["检测人员"].ToString();
                        eventItem.YZJCSJ = rows2[0]["检测日期"].ToString();
                        eventItem.YZJCZT = rows2[0]["检测状态"].ToString();
                    }
                }

                //(是否为坐标校验)
                if (!eventItem.XY.Contains("rings") && eventItem.XY.Split(new char[]{','}).Length != 2)
                {
                    // A location is kept only when it contains "rings" or splits into exactly two
                    // comma parts. "12.5,30.1" is kept, while "12.5" or "1,2,3" are cleared.
                    eventItem.XY = "";
                }

                // Both dates go through DBTool.ToDateString rather than ToString, unlike most of
                // the fields above.
                eventItem.UpdateTime = DBTool.ToDateString(mainDt.Rows[i]["更新时间"]);
                eventItem.ReportTime = DBTool.ToDateString(mainDt.Rows[i]["上报时间"]);
                eventItem.RelateEvents = DBTool.ToString(mainDt.Rows[i]["关联事件"]);
                eventItem.RelateFields = DBTool.ToString(mainDt.Rows[i]["关联字段集"]);

                // The first element of GetSummaryFieldName is a comma list of field names.
                // Position j lines up with the 摘要j alias that GetPTEventOverviewSqlMain emits for
                // the same field position.
                string[] summaryField = EventMethod.GetSummaryFieldName(eventItem.BusinessType, eventItem.EventName, "")[0].Split(',');
                for (int j = 0; j < summaryField.Length; j++)
                {
                    // With values "a" and "b", Summary becomes "a,b," before the trim, and
                    // SummaryDetail becomes "f0：a&emsp;f1：b&emsp;".
                    eventItem.Summary += mainDt.Rows[i]["摘要" + j].ToString() + ",";
                    eventItem.SummaryDetail += summaryField[j] + "：" + mainDt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }

                //移除最后拼接的用于换行符号
                eventItem.Summary = eventItem.Summary.Trim(new char[] { ',' });
                // Strips the trailing "&emsp;" separator, which is exactly 6 characters. For
                // example, "A：1&emsp;B：2&emsp;" becomes "A：1&emsp;B：2".
                int index = eventItem.SummaryDetail.Trim().LastIndexOf('&');
                if (index >= 0 && eventItem.SummaryDetail.Trim().Substring(index).Length == 6)
                {
                    eventItem.SummaryDetail = eventItem.SummaryDetail.Remove(index).Trim();
                }
                // Each row is added even when its summary values are empty strings.
                eventItemList.Add(eventItem);
            }

            // errMsg is reset because the test-table query may have left it set.
            statusCode = "0000";
            errMsg = "";
            return eventItemList;
        }

        /// <summary>
        /// Builds the unpaged, filtered SQL for the PT overview, or returns "" when no config row
        /// matches. It runs database queries itself: the config query, a field-type lookup for each
        /// event table, a column-existence check for each table, and optionally a group membership
        /// query. The result is a single string, so callers can count it or wrap it in paging.
        /// </summary>
        public static string GetPTEventOverviewSqlMain(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "", string userName = "", string ptEventState = "")
        {
            string errMsg = null;
            // The "--" comments out the rest of its own line only, because a CR/LF follows. The
            // only active condition is t3.是否上报 = 1.
            string sql = "select t3.* from 工单事件配置表 t3 where \r\n                            --(t3.是否发起 = 0 or t3.是否发起 = 2) and \r\n                            t3.是否上报 = 1";
            // This is used only at the end, as the left-joined source of the PT columns.
            string sql2 = "select * from CIV_TOUCHPASS";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // Each comma-separated value is quoted with its quotes doubled, so "A,B" becomes
                // in ('A','B').
                sql = sql + " and 业务类型 in (" + string.Join(",", from a in businessType.Split(new[] { ',' }) select string.Format("'{0}'", EscapeSqlLiteral(a))) + ")";
            }
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                sql += string.Format(" and 事件名称 in ({0}) ", string.Join(",", from a in eventName.Split(new[] { ',' }) select string.Format("'{0}'", EscapeSqlLiteral(a))));
            }

            // The default argument is "业务系统". An empty or blank sysType adds no permission filter
            // at all.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    // Both "业务系统" and "巡检系统" exclude events whose 事件权限 contains ",工程管理".
                    case "业务系统"://业务系统是跳过巡检系统 这些都是根据事件权限 来进行控制 （事件权限 是可选的）
                        sql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "巡检系统":
                        sql += " and t3.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        // sysType is the literal "工程管理" in this branch, so it is formatted without
                        // escaping.
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        sql += string.Format(" and t3.事件权限 like '%,{0}%'", EscapeSqlLiteral(sysType));
                        break;
                }
            }

            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // An empty result tells both callers to return an empty list immediately.
            if (dt == null || dt.Rows.Count == 0)
            {
                return ""; //查询不到符合权限的子表！
            }

            // maxLen is the largest summary field count across the matched events. Every UNION ALL
            // branch must emit the same columns, so each one emits 摘要0 to 摘要(maxLen-1). For event
            // A with "x,y" and event B with "z", maxLen is 2, and B pads with '' as 摘要1.
            int maxLen = 0;
            foreach (DataRow row in dt.Rows)
            {
                maxLen = Math.Max(row["摘要字段"].ToString().Split(new[] { ',' }).Length, maxLen);
            }

            // {0} is a placeholder for the optional columns. It is filled at the string.Format
            // call for each branch, after that branch's summary columns have been appended.
            sql = "select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow dr = dt.Rows[i];
                // Split always returns at least one element, so "" gives one empty entry that is
                // padded with '' below.
                string[] summaryField = dr["摘要字段"].ToString().Split(new[] { ',' });

                // This joins the field config with information_schema.columns to get DATA_TYPE for
                // each configured field of this event's main table.
                string subSql = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", dr["事件主表"].ToString());
                // This is always true, because Split never returns an empty array.
                if (summaryField.Length > 0)
                {
                    subSql = subSql + string.Format(" and 字段名 in ({0})", string.Join(",", from a in summaryField select string.Format("'{0}'", a)));
                }
                DataTable subDt = DatabaseHelper.Instance.ExecuteDataTable(subSql);

                for (int j = 0; j < maxLen; j++)
                {
                    bool isExist = false;
                    // Positions past this event's own list, or empty entries such as the middle of
                    // "x,,y", are padded with an empty string.
                    if (summaryField.Length <= j || summaryField[j] == "")
                    {
                        sql += ",'' as 摘要" + j;
                    }
                    else
                    {
                        //如果键值出现数据类型转换异常，请检查各事件用于生成摘要的字段是否存在，或者摘要字段赋值的顺序无序出现乱码
                        //增加摘要异常捕获，以免因摘要键值字段转换异常而导致数据刷新异常
                        if (subDt != null)
                        {
                            for (int k = 0; k < subDt.Rows.Count; k++)
                            {
                                if (subDt.Rows[k]["字段名"].ToString().Equals(summaryField[j]))
                                {
                                    switch (subDt.Rows[k]["DATA_TYPE"].ToString())
                                    {
                                        // Date columns use CONVERT style 20, which renders them as
                                        // yyyy-mm-dd hh:mi:ss text.
                                        case "datetime":
                                        case "date":
                                            {
                                                sql = sql + ", convert(varchar(500)," + summaryField[j] + ",20) as 摘要" + j;
                                                break;
                                            }
                                        default:
                                            {
                                                // All other types are converted to varchar(500), so
                                                // every 摘要 column has a text type across the union.
                                                sql = sql + ", convert(varchar(500)," + summaryField[j] + ") as 摘要" + j;
                                                break;
                                            }
                                    }
                                    // The first matching field row decides the type, and the
                                    // search stops there.
                                    isExist = true;
                                    break;
                                }
                            }
                        }
                        // A configured summary field with no matching column metadata still gets a
                        // placeholder, which keeps the column count equal to maxLen.
                        if (!isExist)
                        {
                            sql += ",'' as 摘要" + j;
                        }
                    }
                }

                // These three columns may be missing from some event tables. A table that has one
                // selects it by name; any other gets '' under the same alias so the union columns
                // still line up.
                string notInColumn = "";
                foreach (string columnName in new string[] { "路径位置", "区域位置", "工单号" })
                {
                    if (DatabaseHelper.Instance.ExistColumn(Convert.ToString(dr["事件主表"]), columnName, ref errMsg))
                    {
                        notInColumn += "," + columnName;
                    }
                    else
                    {
                        notInColumn += ",'' as " + columnName;
                    }
                }
                // Only the current branch's {0} is still present here. The next branch's template
                // is appended after this call and is formatted in its own iteration.
                sql = string.Format(sql, notInColumn);
                //接到子表
                sql += " from " + dr["事件主表"].ToString() + " where 事件名称 = '" + dr["事件名称"].ToString() + "'";

                //合并
                if (i + 1 >= dt.Rows.Count)
                {
                    // The last branch ends without appending another SELECT template.
                    break;
                }
                // This must stay identical to the first template so that every union branch has
                // the same columns in the same order.
                sql += " union all select ID,ID as 序号,事件名称,事件名称 as 事件类型,事件编号{0},事件状态 as 事件状态2,上报人名称,上报人名称 as 上报人,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,更新状态 as 办理情况,坐标位置,是否置顶,是否删除";
            }
            // dt comes from select t3.*, so its columns show whether the config table has 关联事件. If
            // it does not, empty strings are selected instead.
            string relateField = "'' as 关联事件,'' as 关联字段集";
            if (dt.Columns.Contains("关联事件"))
            {
                relateField = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }

            //接到主表 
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
                ,工单事件配置表.是否上报," + relateField + @"
                ,T.事件状态2 事件状态
                --,CASE WHEN(T.事件状态2 = '待处理' and T.更新时间 != T.上报时间) THEN '处理中' ELSE T.事件状态2 END as 事件状态
                from(" + sql + @") T
                JOIN 工单事件配置表 on T.事件名称 = 工单事件配置表.事件名称
            ) newTable ";

            //查询条件过滤项
            sql += " where 1=1 ";
            // The filters after this point apply to the wrapped query, so they can use config
            // columns such as 业务类型 and the renamed 事件状态.
            if (!string.IsNullOrWhiteSpace(station))
            {
                // When sameStation is "1" and a userID is given, the user's stations from
                // GetStation replace the station argument and are matched against 上报站点.
                if (!string.IsNullOrEmpty(sameStation) && sameStation == "1" && !string.IsNullOrEmpty(userID))
                {
                    Results<string> stationList = WorkFlowManageOper.GetStation(userID, "", "");
                    // If GetStation returns no stations, no station condition is added at all.
                    if (stationList.getMe.Count > 0)
                    {
                        List<string> stations = new List<string>();
                        // Each station becomes "上报站点 LIKE '%,S,%'". The conditions are joined with
                        // OR and wrapped in parentheses so they do not break the surrounding AND
                        // chain.
                        stationList.getMe.ForEach(s => stations.Add($"上报站点 LIKE '%,{s},%'"));
                        sql = $"{sql} AND ({string.Join(" OR ", stations)})";
                    }
                }
                else
                {
                    // Otherwise the station argument filters 处理站点 by exact values.
                    sql += string.Format(" and 处理站点 in ({0}) ", string.Join(",", from a in station.Split(new[] { ',' }) select string.Format("'{0}'", EscapeSqlLiteral(a))));
                }
            }
            if (!string.IsNullOrWhiteSpace(businessType))
            {

                // businessType is applied again to the outer query, after already restricting the
                // config rows above.
                sql = sql + " and 业务类型 in (" + string.Join(",", from a in businessType.Split(new[] { ',' }) select string.Format("'{0}'", EscapeSqlLiteral(a))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // 事件状态 here is the alias of T.事件状态2 defined in the wrapper.
                sql = sql + " and 事件状态 in (" + string.Join(",", from a in eventState.Split(new[] { ',' }) select string.Format("'{0}'", EscapeSqlLiteral(a))) + ") ";
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = eventInfo.Trim();
                string field = " and (事件编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%'";
                // The search covers the event code, reporter, department and each 摘要 column. Every
                // {0} is filled with the same escaped value, so for maxLen 2 there are five LIKE
                // tests.
                for (int i = 0; i < maxLen; i++)
                {
                    field = field + " or 摘要" + i + " like '%{0}%'";
                }
                field = field + ")";
                sql += string.Format(field, EscapeSqlLiteral(eventInfo));
            }
            // Unlike the first eventName check, this one uses IsNullOrEmpty, so a blank string
            // reaches the split here.
            if (!string.IsNullOrEmpty(eventName))
            {
                sql = sql + " and 事件名称 in (" + string.Join(",", from a in eventName.Split(new[] { ',' }) select string.Format("'{0}'", EscapeSqlLiteral(a))) + ") ";
            }
            // The reporter filter is an exact match on 上报人名称.
            if (!string.IsNullOrEmpty(reporter))
            {
                sql = sql + " and 上报人名称 = '" + EscapeSqlLiteral(reporter) + "'";
            }
            // The date range is applied only when both ends are given. A single bound is ignored.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sql = sql + " and 上报时间 >= '" + EscapeSqlLiteral(dateFrom) + "' and 上报时间 <= '" + EscapeSqlLiteral(dateTo) + "'";
            }
            // Rows with 是否删除 set to 1 are excluded, while NULL counts as not deleted.
            sql = sql + " and (是否删除 is null or 是否删除 <> 1)";
            // The left join keeps events without a CIV_TOUCHPASS row, with their PT columns NULL.
            // The conditions appended below refer to that table as t, so such rows are filtered
            // out whenever a PT filter is set.
            sql = @"select t1.*,t.工程编号,t.碰通日期,t.工程名称,t.施工地点,t.检测人员,t.阀门反馈状态,t.调压器反馈状态,t.二十四小时检测,t.一周复检,t.压力级制,t.管径,t.材质,t.施工单位,t.备注,t.检测状态 from 
                                (" + sql + ") t1 left join (" + sql2 + ") t on t1.事件编号 = t.事件编号 where 1=1 ";
            // reportDepart is resolved to the names of users in the group with that name. Rows
            // pass only when t.检测人员 is one of those names.
            if (!string.IsNullOrEmpty(reportDepart))
            {
                string getUserSql = @"select t2.名称 from FLOW_GROUPS t left join FLOW_USER_ROLE t1 on t.机构ID = t1.机构ID left join FLOW_USERS t2 on t1.用户ID = t2.用户ID where t.名称 = '" + EscapeSqlLiteral(reportDepart) + "'";
                DataTable userDt = DatabaseHelper.Instance.ExecuteDataTable(getUserSql);
                sql = @"" + sql + @" and t.检测人员 in (";
                foreach (DataRow row in userDt.Rows)
                {
                    sql = @"" + sql + "'" + EscapeSqlLiteral(DBTool.ToString(row["名称"])) + "',";
                }
                sql = @"" + sql.Trim(',');
                // Trim removes the trailing comma after the last name. With no users, the clause
                // becomes "in (null)", which matches no rows.
                sql = @"" + sql + (userDt.Rows.Count == 0 ? "null)" : ")");
            }
            if (!string.IsNullOrEmpty(userName))
            {
                // userName is matched exactly against the PT tester, not against the reporter.
                sql = @"" + sql + @" and t.检测人员 = '" + EscapeSqlLiteral(userName) + "'";
            }
            if (!string.IsNullOrWhiteSpace(ptEventState))
            {
                sql = @"" + sql + @" and t.检测状态 = '" + EscapeSqlLiteral(ptEventState) + "'";
            }
            return sql;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' literal. "a'b" becomes
        /// "a''b", and null stays null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Trims each comma-separated entry and keeps only those that are an identifier, optionally
        /// in brackets or with one dotted part, followed by an optional asc or desc in any case.
        /// "name desc, a+b" becomes "name desc". Blank input is returned unchanged, and
        /// all-rejected input becomes "".
        /// </summary>
        private static string NormalizeSortFields(string sortFields)
        {
            if (string.IsNullOrWhiteSpace(sortFields))
            {
                return sortFields;
            }
            return string.Join(",", sortFields.Split(new[] { ',' })
                .Select(s => s.Trim())
                .Where(s => Regex.IsMatch(s, @"^\[?\w+\]?(\.\[?\w+\]?)?(\s+(asc|desc))?$", RegexOptions.IgnoreCase))
                .ToArray());
        }

        /// <summary>
        /// Wraps GetPTEventOverviewSqlMain in optional paging and adds the handler columns 承办人信息
        /// and 处理人信息. If Main returns "", the wrapped SQL is built around an empty subquery, which
        /// is why the paging caller checks Main first.
        /// </summary>
        public static string GetPTEventOverviewSql(string userID = "", string sysType = "业务系统", string station = "", string businessType = "", string eventState = "", string eventName = "", string eventInfo = "", string reportDepart = "", string reporter = "", string dateFrom = "", string dateTo = "", string sameStation = "", string userName = "", string ptEventState = "", string sortFields = "", int nStartNum = 0, int nEndNum = 0, string direction = "")
        {
            string sql = GetPTEventOverviewSqlMain(userID, sysType, station, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, userName, ptEventState);

            // Paging applies only when both bounds are positive. The default 0 values give the
            // full result.
            if (nStartNum > 0 && nEndNum > 0)
            {
                //置顶功能插入首位
                sortFields = NormalizeSortFields(sortFields);
                // Pinned rows come first: rows with 是否置顶 set sort ahead of the others, and NULL
                // counts as 0. For example, "上报时间" becomes "isnull(是否置顶,0) desc,上报时间".
                sortFields = string.IsNullOrWhiteSpace(sortFields) ? "isnull(是否置顶,0) desc" : "isnull(是否置顶,0) desc," + sortFields;
                // The descending flag is true only for the exact lowercase "desc"; "DESC" passes
                // false.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, nStartNum, nEndNum, direction == "desc");
            }

            // Builds one text per event from the handlers of unfinished workflows (是否结束 = 0),
            // using FOR XML PATH('') to concatenate. Handlers of flow F are joined as "u1 u2 " and
            // right-trimmed, then wrapped as "F： u1 u2； "; texts for several flows are appended
            // one after another.
            string undertakemenSql = @"SELECT 事件编号,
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

            // The left join keeps events that have no active handlers, with a NULL handler text.
            // The same value is exposed under both 承办人信息 and 处理人信息.
            sql = string.Format(
                @"select mainTable.*
                ,undertakemen.承办人信息,undertakemen.承办人信息 as 处理人信息  
                from ({0}) mainTable left join ({1}) undertakemen
                on mainTable.事件编号 = undertakemen.事件编号", sql, undertakemenSql);

            return sql;
        }

        /// <summary>
        /// This is the SG counterpart of GetPTEventOverviewWithPaging, with the same status codes
        /// and count-then-page order. It maps rows to ConstItem and adds follow-up counts. Note
        /// that station is the first parameter here but comes after userID in the builder calls.
        /// </summary>
        public List<ConstItem> GetSGEventOverviewWithPaging(string station, int pageSize, int pageNum, string sortFields, string direction, string userID, string businessType, string eventState, string eventName, string eventInfo, string reportDepart, string reporter, string dateFrom, string dateTo, string sameStation, string sysType, string projectState, string userName, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            string pagedSql = "";
            // An empty SQL again means no configured event matched, and yields an empty list with
            // "0000".
            string sql = GetSGEventOverviewSqlMain(station, userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, projectState, userName);
            if (string.IsNullOrEmpty(sql))
            {
                statusCode = "0000";
                errMsg = "";
                return new List<ConstItem>();
            }
            // totalNum is the unpaged row count, the same as in the PT method.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, out errMsg);
            sortFields = NormalizeSortFields(sortFields);

            // Paging needs positive page values and at least one sort entry that survives
            // normalization. Otherwise all rows are returned.
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // The bounds are the same as in the PT method: page 2 of size 10 gives startNum 11
                // and endNum 21.
                int startNum = pageSize * (pageNum - 1) + 1;
                int endNum = pageSize * pageNum + 1;
                pagedSql = GetSGEventOverviewSql(station, userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, projectState, userName, sortFields, startNum, endNum, direction);
            }
            else
            {
                // The defaults are passed explicitly, which disables paging in the builder.
                pagedSql = GetSGEventOverviewSql(station, userID, sysType, businessType, eventState, eventName, eventInfo, reportDepart, reporter, dateFrom, dateTo, sameStation, projectState, userName, "", 0, 0, "");
            }

            DataTable mainDt = DatabaseHelper.Instance.ExecuteDataTable(pagedSql, out errMsg);

            if (mainDt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            // All follow-up records not marked deleted are loaded once and then grouped in memory
            // per event.
            string followSql = "select * from CIV_THREEPART_CONSTUCTION_FOLLOW where (是否删除=0 or 是否删除 is null) ";
            DataTable followDt = DatabaseHelper.Instance.ExecuteDataTable(followSql, out errMsg);
            // This check also treats a null table as a failure, which the PT test-table check does
            // not.
            if (followDt == null || errMsg != "")
            {
                statusCode = "2001";
                errMsg = "EX2001:" + errMsg;
                return null;
            }

            List<ConstItem> eventItemList = new List<ConstItem>();
            for (int i = 0; i < mainDt.Rows.Count; i++)
            {
                ConstItem eventItem = new ConstItem();
                eventItem.ID = DBTool.ToInt(mainDt.Rows[i]["ID"]);
                eventItem.EventName = mainDt.Rows[i]["事件名称"].ToString();
                eventItem.EventCode = mainDt.Rows[i]["事件编号"].ToString();
                eventItem.IsRelatedCase = EventMethod.GetEventRelatedCaseFlag(eventItem.EventCode);
                eventItem.EventState = mainDt.Rows[i]["事件状态"].ToString();
                eventItem.ReporterName = mainDt.Rows[i]["上报人名称"].ToString();
                eventItem.ReporterDepart = mainDt.Rows[i]["上报人部门"].ToString();
                eventItem.ReportStation = mainDt.Rows[i]["上报站点"].ToString().Trim(new char[]{','});
                eventItem.DealStation = mainDt.Rows[i]["处理站点"].ToString();
                eventItem.DealInfo = mainDt.Rows[i]["承办人信息"].ToString();
                eventItem.BizCode = mainDt.Rows[i]["业务编码"].ToString();
                eventItem.BusinessType = mainDt.Rows[i]["业务类型"].ToString();
                eventItem.EventMainTable = mainDt.Rows[i]["事件主表"].ToString();
                eventItem.FieldGroup = mainDt.Rows[i]["字段集"].ToString();
                eventItem.SummaryField = mainDt.Rows[i]["摘要字段"].ToString();
                eventItem.IsCreate = mainDt.Rows[i]["是否发起"].ToString();
                eventItem.IsReport = mainDt.Rows[i]["是否上报"].ToString();
                eventItem.UpdateState = mainDt.Rows[i]["更新状态"].ToString().Trim(new char[]{','});
                eventItem.XY = mainDt.Rows[i]["坐标位置"].ToString().Trim(new char[]{','});
                eventItem.ProjectName = mainDt.Rows[i]["工程名称"].ToString().Trim(new char[]{','});
                eventItem.ProjectPosition = mainDt.Rows[i]["施工地点"].ToString().Trim(new char[]{','});
                eventItem.EventLevel = mainDt.Rows[i]["管控级别"].ToString().Trim(new char[]{','});
                eventItem.ProjectState = mainDt.Rows[i]["工程状态"].ToString().Trim(new char[]{','});
                eventItem.Reporter = mainDt.Rows[i]["巡检员"].ToString().Trim(new char[]{','});
                eventItem.KGRQ = mainDt.Rows[i]["开工日期"].ToString().Trim(new char[]{','});
                // The completion date is reformatted through DBTool.ToDateString, while 开工日期 is
                // only comma-trimmed.
                eventItem.WGRQ = DBTool.ToDateString(mainDt.Rows[i]["完工日期"].ToString());
                eventItem.BZ = mainDt.Rows[i]["备注"].ToString().Trim(new char[]{','});
                // 管控级别 feeds both EventLevel, which is trimmed, and GKJB, which is untrimmed.
                eventItem.GKJB = mainDt.Rows[i]["管控级别"].ToString();
                eventItem.JSF = mainDt.Rows[i]["建设方"].ToString();
                eventItem.SGF = mainDt.Rows[i]["施工方"].ToString();
                eventItem.JFDB = mainDt.Rows[i]["甲方代表"].ToString();
                eventItem.SGDB = mainDt.Rows[i]["施工代表"].ToString();
                eventItem.SGFS = mainDt.Rows[i]["施工方式"].ToString();
                eventItem.ExpectedComDate = mainDt.Rows[i]["预计完工日期"].ToString();
                eventItem.JFDBTel = mainDt.Rows[i]["甲方联系电话"].ToString();
                eventItem.SGDBTel = mainDt.Rows[i]["施工代表联系电话"].ToString();
                eventItem.ReporterTel = mainDt.Rows[i]["巡线员电话"].ToString();

                // rows stays null if the filter expression throws. In that case the guard below
                // skips setting FollowCount and LastGJSJ.
                DataRow[] rows = null;
                try
                {
                    rows = followDt.Select(" 事件编号 = '" + eventItem.EventCode + "'");
                }
                catch (Exception)
                { }
                if (rows != null)
                {
                    // FollowCount is the number of non-deleted follow-up rows for this event code,
                    // and can be 0.
                    eventItem.FollowCount = rows.Length;
                    if (rows.Length > 0)
                    {
                        // The latest follow-up is found by sorting the raw 跟进时间 values in
                        // descending order and taking the first one.
                        eventItem.LastGJSJ = DBTool.ToDateString(rows.OrderByDescending(x => x["跟进时间"]).ToArray()[0]["跟进时间"]);
                    }
                }
                //(是否为坐标校验)
                if (!eventItem.XY.Contains("rings") && eventItem.XY.Split(new char[]{','}).Length != 2)
                {
                    // This uses the same location rule as the PT list: keep the value only if it
                    // contains "rings" or has exactly two comma parts.
                    eventItem.XY = "";
                }

                eventItem.UpdateTime = DBTool.ToDateString(mainDt.Rows[i]["更新时间"]);
                eventItem.ReportTime = DBTool.ToDateString(mainDt.Rows[i]["上报时间"]);
                eventItem.RelateEvents = DBTool.ToString(mainDt.Rows[i]["关联事件"]);
                eventItem.RelateFields = DBTool.ToString(mainDt.Rows[i]["关联字段集"]);

                // Summary position j maps to column 摘要j, which the SG SQL builder is expected to
                // produce, just as the PT builder does.
                string[] summaryField = EventMethod.GetSummaryFieldName(eventItem.BusinessType, eventItem.EventName, "")[0].Split(',');
                for (int j = 0; j < summaryField.Length; j++)
                {
                    eventItem.Summary += mainDt.Rows[i]["摘要" + j].ToString() + ",";
                    eventItem.SummaryDetail += summaryField[j] + "：" + mainDt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                }

                //移除最后拼接的用于换行符号
                eventItem.Summary = eventItem.Summary.Trim(new char[] { ',' });
                // Removes the trailing 6-character "&emsp;" left by the loop above.
                int index = eventItem.SummaryDetail.Trim().LastIndexOf('&');
                if (index >= 0 && eventItem.SummaryDetail.Trim().Substring(index).Length == 6)
                {
                    eventItem.SummaryDetail = eventItem.SummaryDetail.Remove(index).Trim();
                }
                // As in the PT method, each row is added even when its follow-up lookup found
                // nothing.
                eventItemList.Add(eventItem);
            }

            // errMsg is cleared because the follow-up query may have left it set.
            statusCode = "0000";
            errMsg = "";
            return eventItemList;
        }
    }
}
