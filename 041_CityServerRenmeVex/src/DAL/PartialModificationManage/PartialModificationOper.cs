/*
 * Builds the supervision-log list and the project-custody list for the work-order system. Both are
 * assembled by composing large SQL strings, running them, and mapping each row to a SuperviseLog
 * or CustodyInfo with summary text, overtime flags and delay records attached. Each paging method
 * calls its matching static SqlV2 builder. That builder reads the event configuration table,
 * unions the main table of each configured event with summary columns padded to a common count,
 * and joins the latest workflow step. It then wraps the result in the supervision-log or
 * project-table filters. The fence figures both lists show come from CIV_TRACE_FENCE_DAY, which
 * inFenceDailyStatistic fills from active fences and each user's GPS fixes for one day. SqlEscape
 * doubles single quotes in values spliced into SQL text and DataTable filter expressions.
 */
using CityServer.CaseCenter.Model;
//using CityServer.RenmeVex.interfaceData.Model;
using CityServer.LogManager;
using CityServer.LogManager.DataType;
//using CityServer.RenmeVex.Common;
//using CityServer.RenmeVex.DataTypes.JsonConfigModel;
//using CityServer.RenmeVex.DataTypes.JsonDataModel;
using MelveTec.WorkFlowDotNet;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TelnoDex;
using CityWorkFlow.Service.Common;
using CityWorkFlow.Service.DataAccess;
using Peldavia.Interface;
using System.Data;
using CityServer.Lawer;
using Robot;
using Peldavia.MapGISCitySvr.Lawer.Base;
using DbPara = CityServer.Lawer.DbPara;
using System.Json;

namespace CityServer.RenmeVex.DAL.PartialModificationManage
{
    /// <summary>
    /// Holds no fields, so instances carry no state between calls. The two paging methods are
    /// instance methods; the SQL builders and the fence statistics are static and can be called
    /// without an instance.
    /// </summary>
    internal class PartialModificationOper
    {
        #region  工程监护中的日志统计
        /// <summary>
        /// Returns one SuperviseLog per row of the combined supervision query, followed by a
        /// trailing total row. On any failed query it returns null with statusCode "1004" and
        /// errMsg prefixed with the failure text. On success statusCode stays "0000". There is no
        /// page size: when sorting is requested, every counted row is fetched in one range.
        /// </summary>
        public List<SuperviseLog> GetSuperviseLogWithPaging(
                   string sortFields, string direction,
                    string sysType, string eventType, string businessType, string operType, string station, string eventState, string eventInfo, string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId,
                   string eventInfo_JG, string dateFrom_JG, string dateTo_JG, string userName, string caseState_JG, out int totalNum, out string statusCode, out string errMsg)
        {
            // The out parameters are set first so that every early return leaves them defined.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            // Running totals for the trailing total row. They add up the rounded per-row values
            // shown to the user, not the raw seconds and metres. For example, two rows showing 1.5
            // and 0.25 hours give a total of 1.75.
            double regionTimeTotal = 0;
            double regionNoWorkTimeTotal = 0;
            double regionMileageTotal = 0;

            var returnResult = new List<SuperviseLog>();

            // Daily fence records in the supervision date range are loaded once, so each row later
            // finds its record in memory with DataTable.Select instead of a query per row. The
            // bounds are compared as text against 记录日期.
            var sql3 = string.Format("select * from CIV_TRACE_FENCE_DAY where 1=1");
            if (!string.IsNullOrEmpty(dateFrom_JG))
            {
                sql3 = sql3 + " and 记录日期 >= '" + SqlEscape(dateFrom_JG) + "'";
            }
            if (!string.IsNullOrEmpty(dateTo_JG))
            {
                sql3 = sql3 + " and 记录日期 <= '" + SqlEscape(dateTo_JG) + "'";
            }
            // errMsg is overwritten by each query, so a failure is detected either by a null table
            // or by a non-empty message.
            var dt3 = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sql3, out errMsg);
            if (dt3 == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            //获得所有的监管人员
            string strSql = "select * from FLOW_USERS";
            // The whole user table is loaded so that a reporter name can be mapped to a user ID
            // for each row.
            var dt1 = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(strSql, out errMsg);
            if (dt1 == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }

            //获得所有的上报工单
            string strSqlBus = "select * from 工单事件工单关联表";
            // The whole association table is loaded so that reports per case, per user and per day
            // can be counted in memory.
            var dt2 = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(strSqlBus, out errMsg);
            if (dt2 == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }



            // The builder returns an empty string when no event configuration matches the filters.
            // Otherwise it returns the supervision log left-joined to the work-order query.
            var strSql2 = GetSuperviseLogSqlV2(sysType, eventType, businessType, operType, station, eventState, eventInfo, dateFrom, dateTo, flowName,
                flowNodeName, caseState, userId, eventInfo_JG, dateFrom_JG, dateTo_JG, userName, caseState_JG);
            // The count is taken on the unsorted SQL. It does not include the total row added at
            // the end.
            totalNum = DatabaseHelper.Instance.GetRecordCount(strSql2, ref errMsg);
            if (!string.IsNullOrWhiteSpace(sortFields))  //如果排序参数有效
            {
                // Only ordering is applied here: the range runs from 1 to totalNum + 1, so all
                // rows are requested. For example, with 37 rows the range is 1..38. Without
                // sortFields the SQL runs as built, with no ordering wrapper.
                strSql2 = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql2, sortFields,
                                1, totalNum + 1,
                                direction == "desc");
            }

            var dt = DatabaseHelper.Instance.ExecuteDataTable(strSql2, ref errMsg);
            if (dt == null || errMsg != "")
            {
                //返回执行确切的返回状态代码和错误信息
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            else
            {
                // The case numbers of all fetched rows feed one batch delay query, instead of one
                // query per row.
                var pageIds = dt.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList();//请求数据的工单
                var delayInfoes = EventMethod.ApplyDelayQuery(pageIds);//事件超时延期次数
                // A cache keyed by event name, so the summary field names of each event type are
                // fetched only once per call.
                var summaryDetial = new Dictionary<string, List<string>>();//摘要信息
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    var d = dt.Rows[i];
                    var item = new SuperviseLog();
                    item.CaseNo = DBTool.ToString(d["工单编号"]);
                    item.EventCode = DBTool.ToString(d["事件编号"]);
                    item.EventName = DBTool.ToString(d["事件名称"]);
                    item.IsOver = DBTool.ToString(d["是否结束"]);
                    item.EventState = DBTool.ToString(d["事件状态"]);
                    item.Station = DBTool.ToString(d["处理站点"]);
                    // The report time and reporter come from the supervision log's aliased columns
                    // 监管上报时间 and 监管上报人, not from the work order's own report columns.
                    item.ReportTime = DBTool.ToDateString(d["监管上报时间"]);
                    item.ReporterName = DBTool.ToString(d["监管上报人"]);
                    item.ReporterDepart = DBTool.ToString(d["上报人部门"]);
                    item.XY = DBTool.ToString(d["坐标位置"]);
                    item.StepID = DBTool.ToString(d["ID0"]);
                    item.FlowName = DBTool.ToString(d["流程名称"]);
                    item.FlowID = DBTool.ToString(d["流程ID"]);
                    item.ActiveID = DBTool.ToString(d["活动ID"]);
                    // The 关注 column exists only when a userId is given, because the builder adds
                    // the favourites join only in that case.
                    if (!string.IsNullOrWhiteSpace(userId)) //如果用户ID不为空
                    {
                        item.IsFav = DBTool.ToInt(d["关注"]);
                    }
                    // NextNodeID is always set to "0" for these rows.
                    item.NextNodeID = "0";
                    item.ActiveName = DBTool.ToString(d["节点名称"]);
                    item.UnderTakeTime = DBTool.ToDateString(d["承办时间"]);
                    item.UnderTakeMan = DBTool.ToString(d["承办人"]);
                    item.Direction = DBTool.ToString(d["移交方向"]);
                    item.Opinion = DBTool.ToString(d["承办意见"]);
                    item.BusinessType = DBTool.ToString(d["业务类型"]);
                    item.schedule = DBTool.ToString(d["市政施工进度"]);
                    item.scenePhoto = DBTool.ToString(d["现场照片"]);
                    // This date-only form of the supervision report time is used for two things.
                    // It selects that day's fence record, and it bounds the one-day window for
                    // counting reports.
                    string fsDate = DBTool.ToDateString(d["监管上报时间"], "yyyy-MM-dd");
                    item.engineeringName = DBTool.ToString(d["工程名称"]);
                    item.regionXY = DBTool.ToString(d["施工区域"]);

                    DataRow[] rows = null;
                    try
                    {
                        // Quotes in the reporter name are doubled so the filter expression stays
                        // valid.
                        rows = dt1.Select(" 名称" + " = '" + SqlEscape(item.ReporterName) + "'");
                    }
                    catch (Exception)
                    {
                    }
                    // The first user whose name matches is used. An empty userID later forces the
                    // report count to "0".
                    item.userID = rows.Length == 0 ? "" : DBTool.ToString(rows[0]["用户ID"]);

                    //获得上报上从绑定表查，因为监护管理日志表，只要开启监护就会有数据，但服务端上报的从绑定表上找
                    if (string.IsNullOrEmpty(d["围栏ID"].ToString()))
                    {
                        item.arriveTime = "";
                        item.leaveTime = "";
                        item.regionTime = "";
                        item.regionMileage = "";
                    }
                    else
                    {
                        // A non-empty 围栏ID means the builder's left join found a fence that
                        // belongs to this reporter for this case.
                        DataRow[] rows3 = null;
                        try
                        {
                            // The daily record is matched on fence ID and on the date of the
                            // supervision report. The row therefore shows fence activity for that
                            // one day only.
                            rows3 = dt3.Select(" 围栏ID" + " = '" + d["围栏ID"].ToString() + "' and 记录日期 = '" + fsDate + "'");
                        }
                        catch (Exception)
                        {
                        }
                        // No daily record for that fence and date leaves all four fence fields
                        // empty. The row then adds nothing to the totals.
                        if (rows3.Length == 0)
                        {
                            item.arriveTime = "";
                            item.leaveTime = "";
                            item.regionTime = "";
                            item.regionMileage = "";
                        }
                        else
                        {
                            // The first matching daily record is used. Its arrival and leave times
                            // are copied as stored.
                            item.arriveTime = rows3 == null ? "" : rows3[0]["到场时间"].ToString();
                            item.leaveTime = rows3 == null ? "" : rows3[0]["离场时间"].ToString();
                            // Seconds are converted to hours rounded to two decimals, for example
                            // 5400 seconds gives 1.5. The non-work time below uses the same
                            // conversion.
                            item.regionTime = rows3 == null ? "" : (Math.Round((DBTool.ToDouble(rows3[0]["区域内时长"]) / 60 / 60), 2)).ToString();
                            item.regionNoWorkTime = rows3 == null ? "" : (Math.Round((DBTool.ToDouble(rows3[0]["区域内非工作时长"]) / 60 / 60), 2)).ToString();
                            // Metres are converted to kilometres rounded to two decimals, for
                            // example 12500 gives 12.5.
                            item.regionMileage = rows3 == null ? "" : (Math.Round((DBTool.ToDouble(rows3[0]["区域内里程"]) / 1000), 2)).ToString();
                            // The totals parse back the formatted strings just stored, so they
                            // accumulate the rounded figures.
                            regionTimeTotal += DBTool.ToDouble(item.regionTime);
                            regionNoWorkTimeTotal += DBTool.ToDouble(item.regionNoWorkTime);
                            regionMileageTotal += DBTool.ToDouble(item.regionMileage);
                        }
                    }

                    // Without a resolved user ID, the report count is fixed at "0", because the
                    // association filter below compares by user ID.
                    if (item.userID == "")
                    {
                        item.reportEvenNb = "0";
                    }
                    else
                    {
                        // The window covers the whole report day, from 00:00:00 to 23:59:59
                        // inclusive.
                        string ftime = fsDate + " 00:00:00";
                        string ttime = fsDate + " 23:59:59";
                        DataRow[] rows1 = null;
                        try
                        {
                            // Counts association rows for this case that this user reported within
                            // that day. The user ID is compared unquoted, as a number.
                            rows1 = dt2.Select(" 任务编号" + " = '" + DBTool.ToString(d["工单编号"]) + "' and 上报时间" + " >= '" + ftime + "' \r\n                                              and 上报时间" + " <= '" + ttime + "'" + " and 上报用户ID" + " = " + item.userID);
                        }
                        catch (Exception)
                        {
                        }
                        // The number of matching association rows becomes the report count. A
                        // failed filter gives "0".
                        item.reportEvenNb = rows1 == null ? "0" : (rows1.Length).ToString();

                    }

                    // Element 0 of the returned list is read as comma-separated display names.
                    // Each name lines up by index with the 摘要0..摘要n columns that the builder
                    // padded to a common count.
                    var fieldSummary = new List<string>();
                    if (!summaryDetial.ContainsKey(item.EventName))//得到每个事件的摘要信息
                    {
                        fieldSummary = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName);
                        summaryDetial.Add(item.EventName, fieldSummary);
                    }
                    else
                    {
                        fieldSummary = summaryDetial[item.EventName];
                    }
                    // For example, with names "A,B", 摘要0 = "x" and 摘要1 empty, Summary becomes "x —
                    // " and SummaryDetail becomes "A：x&emsp;". The trailing separators are trimmed
                    // below.
                    var summaryFields = fieldSummary[0].Split(',');//每个摘要字段中文名
                    for (int i2 = 0; i2 < summaryFields.Length; i2++)
                    {
                        var summaryValue = dt.Rows[i]["摘要" + i2].ToString();
                        // Empty summary values are skipped, so they add neither text nor a
                        // separator.
                        if (string.IsNullOrWhiteSpace(summaryValue)) continue;//根据串EventName不一样写查询值
                        item.Summary += dt.Rows[i]["摘要" + i2].ToString() + " — ";
                        item.SummaryDetail += summaryFields[i2] + "：" + dt.Rows[i]["摘要" + i2].ToString() + "&emsp;";
                    }

                    //判断摘要详细信息末尾是否有多余的&符号
                    int DetailLastLength = item.SummaryDetail.Trim().LastIndexOf('&');
                    // "&emsp;" is six characters long. When the text from the last '&' to the end
                    // is exactly six characters, it is the trailing separator and is removed.
                    if (DetailLastLength >= 0)
                    {
                        if (item.SummaryDetail.Trim().Substring(DetailLastLength).Length == 6)
                        {
                            item.SummaryDetail = item.SummaryDetail.Remove(DetailLastLength).Trim();
                        }
                    }
                    //判断摘要信息末尾是否有多余的—符号
                    int lastLength = item.Summary.Trim().LastIndexOf('—');
                    // After trimming, a final "—" of length one is the dangling separator. For
                    // example, "x — y — " trims to "x — y —", which then becomes "x — y".
                    if (lastLength >= 0)
                    {
                        if (item.Summary.Trim().Substring(lastLength).Length == 1)
                        {
                            item.Summary = item.Summary.Remove(lastLength).Trim();
                        }
                    }

                    item.DoingPage = DBTool.ToString(d["办理页面"]);
                    item.MobileDoingPage = DBTool.ToString(d["手持办理页面"]);
                    item.CloseEvent = DBTool.ToInt(d["关闭事件"]);
                    item.OperType = DBTool.ToString(d["操作类型"]);



                    // Element 0 of the result is stored as the overtime flag and element 1 as the
                    // overtime text.
                    var overTimeInfos = EventMethod.OverTimeQuery(item.EventCode, item.ActiveName);
                    item.IsOverTime = overTimeInfos[0];
                    item.OverTimeInfo = overTimeInfos[1];
                    // The delay records from the batch query are filtered to this case.
                    // IsApplyDelay is "1" when at least one record exists.
                    item.delayInfo = delayInfoes.Where(delay => delay.caseNo == item.CaseNo).ToList();
                    item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";//是否超时延期

                    // A new EventManageOper is created for each row to read when the case was read
                    // at its current node.
                    var eventMag = new EventManageOper();
                    item.ReadCaseTime = eventMag.GetReadCaseTime(item.CaseNo, item.ActiveName);

                    item.BusinessCode = DBTool.ToString(d["业务编码"]);
                    item.EventMainTable = DBTool.ToString(d["事件主表"]);
                    item.FieldGroup = DBTool.ToString(d["字段集"]);
                    item.SummaryField = DBTool.ToString(d["摘要字段"]);
                    item.EventPurview = DBTool.ToString(d["事件权限"]);
                    item.IsCreate = DBTool.ToString(d["是否发起"]);
                    item.IsReport = DBTool.ToString(d["是否上报"]);
                    returnResult.Add(item);

                }
                // The total row is appended only when at least one row exists. It sets only
                // engineeringName "合计" and the three fence totals, so callers must treat the last
                // item as the totals rather than as a case.
                if (returnResult.Count > 0)
                {
                    var lastitem = new SuperviseLog();
                    lastitem.engineeringName = "合计";
                    lastitem.regionTime = regionTimeTotal.ToString();
                    lastitem.regionNoWorkTime = regionNoWorkTimeTotal.ToString();
                    lastitem.regionMileage = regionMileageTotal.ToString();
                    returnResult.Add(lastitem);
                }
                return returnResult;
            }
        }

        /// <summary>
        /// 带参数sql语句封装 具体字段，等价于装饰器模式
        /// </summary>
        public static string GetSuperviseLogSqlV2(string sysType = "业务系统",
                      string eventType = "", string businessType = "", string operType = "",
                      string station = "", string eventState = "", string eventInfo = "",
                      string dateFrom = "", string dateTo = "", string flowName = "",
                      string flowNodeName = "", string caseState = "", string userId = "",
                      string eventInfo_JG = "", string dateFrom_JG = "", string dateTo_JG = "",
                      string userName = "", string caseState_JG = ""
                )

        {
            // criteria is only passed by ref to ExistColumn and InsertColumn; the builder never
            // reads it otherwise.
            string criteria = "";
            // This event configuration query is narrowed by businessType, eventType and sysType.
            // Each configuration row that remains contributes one branch of the union below.
            string sqlDictionary = "select * from 工单事件配置表 where 1=1";

            // A fence is matched only when it belongs to the user who reported the log, through
            // FLOW_USERS. Logs with no such fence are kept with an empty 围栏ID.
            var sqlFilterJG = @"select t.*,t1.ID as 围栏ID,t1.用户ID,t2.工程名称,t2.施工区域 
                            from 监护管理日志 t 
                            left join (CIV_TRACE_FENCE t1 join FLOW_USERS t3 on t1.用户ID=t3.用户ID) on t.工单编号 = t1.任务编号 and t.上报人=t3.名称
                            left join 工程监护工单表 t2 on t.工单编号 = t2.工单编号 where 1=1";
            if (!string.IsNullOrEmpty(dateFrom_JG))
            {
                sqlFilterJG = sqlFilterJG + " and t.上报时间 >= '" + SqlEscape(dateFrom_JG) + "'";
            }
            if (!string.IsNullOrEmpty(dateTo_JG))
            {
                sqlFilterJG = sqlFilterJG + " and t.上报时间 <= '" + SqlEscape(dateTo_JG) + "'";
            }
            if (!string.IsNullOrEmpty(userName))
            {
                sqlFilterJG = sqlFilterJG + " and t.上报人 = '" + SqlEscape(userName) + "'";
            }
            if (!string.IsNullOrEmpty(caseState_JG))
            {
                sqlFilterJG = sqlFilterJG + " and t.市政施工进度 = '" + SqlEscape(caseState_JG) + "'";
            }
            if (!string.IsNullOrWhiteSpace(businessType)) //如果业务类型不为空
            {
                // A comma-separated list becomes an IN list with each item escaped and quoted. For
                // example, "A,B" becomes in ('A','B').
                sqlDictionary += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType)) //如果事件类型不为空
            {
                sqlDictionary += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }

            if (!string.IsNullOrWhiteSpace(sysType)) //如果监管平台类型不为空
            {
                // "业务系统" excludes events whose 事件权限 contains ",工程管理". Any other value requires
                // ",value" to appear in 事件权限. The "工程管理" case and the default case add the same
                // filter.
                switch (sysType)
                {
                    case "业务系统":
                        sqlDictionary += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sqlDictionary += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", SqlEscape(sysType));
                        break;
                    default:
                        sqlDictionary += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", SqlEscape(sysType));
                        break;
                }
            }
            // When no event configuration matches, the whole builder returns an empty string.
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sqlDictionary);
            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }


            //获得摘要字段的最大数量
            int maxSummaryCount = 0;
            // The maximum is taken so that every union branch has the same number of 摘要n columns.
            // For example, configs "a,b,c" and "d" give 3, and the second branch pads 摘要1 and 摘要2
            // with ''. An empty 摘要字段 still counts as one field.
            foreach (DataRow row in dt.Rows)
            {
                int summaryCount = row["摘要字段"].ToString().Split(',').Length;
                maxSummaryCount = Math.Max(summaryCount, maxSummaryCount);
            }

            // The fixed common column list that starts every union branch. The main table of each
            // event must provide all of these columns.
            var sqlUnionAll = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";

            var catalogTables = new List<string>();//创建新增是否删除列的表名

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var DataRows = dt.Rows[i];
                var summaryFields = DataRows["摘要字段"].ToString().Split(',');
                //获得此主业务数据直接影响的摘要字段的字段类型
                var sqlFieldType = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", DataRows["事件主表"].ToString());
                if (summaryFields.Length > 0)
                {
                    sqlFieldType += string.Format(" and 字段名 in ({0})", string.Join(",", summaryFields.Select(a => string.Format("'{0}'", a))));
                }
                // Looks up the column type of each summary field of this main table by joining the
                // field configuration with information_schema.columns.
                var dtFieldType = DatabaseHelper.Instance.ExecuteDataTable(sqlFieldType);

                //遍历摘要字段，如果只有一个摘要字段，其他摘要字段的值为空
                for (int n = 0; n < maxSummaryCount; n++)
                {
                    bool isExist = false;
                    // Positions beyond this event's own summary fields, or empty names, get an
                    // empty-string placeholder so the branch keeps the shared column count.
                    if (summaryFields.Length <= n || summaryFields[n] == "")
                    {
                        sqlUnionAll += string.Format(",'' as 摘要{0}", n);
                        continue;
                    }
                    for (int i2 = 0; i2 < dtFieldType.Rows.Count; i2++)
                    {
                        // Date and datetime fields are converted with SQL Server style 20, the
                        // yyyy-mm-dd hh:mi:ss form. Other fields are converted plainly. Every 摘要n
                        // column is therefore varchar(500) in every branch.
                        if (dtFieldType.Rows[i2]["字段名"].ToString().Equals(summaryFields[n]))
                        {
                            //如果字段类型是时间类型，则转成字符型传给后台提供给前台读取
                            if (dtFieldType.Rows[i2]["DATA_TYPE"].ToString().Equals("datetime") || dtFieldType.Rows[i2]["DATA_TYPE"].ToString().Equals("date"))
                            {
                                sqlUnionAll += ", convert(varchar(500)," + summaryFields[n] + ",20) as 摘要" + n;
                            }
                            else
                            {
                                sqlUnionAll += ", convert(varchar(500)," + summaryFields[n] + ") as 摘要" + n;
                            }
                            isExist = true;
                            break;
                        }
                    }
                    //unionall查询出来必须每个同名字段类型是一样的，不然会报错，所以得划分一下
                    if (!isExist)
                    {
                        sqlUnionAll += ",'' as 摘要" + n;
                    }
                }

                //判断是否有当前表，没有把表名保存起来，创建新增，是否删除列
                if (!DatabaseHelper.Instance.ExistColumn(DataRows["事件主表"].ToString(), "是否删除", ref criteria))
                {
                    catalogTables.Add(DataRows["事件主表"].ToString());
                }
                // The branch is restricted to this event's name because several events can share
                // one main table.
                sqlUnionAll += " from " + DataRows["事件主表"].ToString() + " where 事件名称 = '" + DataRows["事件名称"].ToString() + "'";
                // The union keyword is written only between branches, so the last branch ends
                // without a dangling union.
                if (i + 1 >= dt.Rows.Count) break;
                sqlUnionAll += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }

            //如果有需要新增是否删除列的目录
            if (catalogTables.Count > 0)
            {
                // Adds an int 是否删除 column to every collected table. This happens before the
                // returned SQL is executed by the caller.
                var res = DatabaseHelper.Instance.InsertColumn(catalogTables.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref criteria);
            }

            // Wraps the union in several joins. It joins the case status table on event code and
            // name, and keeps only the latest LANDFLOWGLOB step per case, by ID0 descending, among
            // rows where both 已办事件 is set with 历史标志 1 or 已办事件 is null with 历史标志 0. It then joins
            // the flow, node, event, node and flow configuration. The handler join is a left join,
            // so a step without a handler keeps its row.
            sqlUnionAll = string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,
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
			) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", sqlUnionAll);

            // With a userId, a left join on the favourites table adds 关注 as 1 when this user
            // follows the case and 0 otherwise.
            if (string.IsNullOrWhiteSpace(userId)) //如果用户ID为空
            {
                sqlUnionAll = string.Format(@"select mainTable.* from ({0}) mainTable ", sqlUnionAll);
            }
            else
            {
                sqlUnionAll = string.Format(@"select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", sqlUnionAll, SqlEscape(userId));
            }
            // "where 1=1" lets every later filter start with " and" whether or not an earlier one
            // was added.
            sqlUnionAll += " where 1=1 ";

            if (!string.IsNullOrWhiteSpace(eventState)) //如果事件状态不为空
            {
                sqlUnionAll += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo)) //如果事件信息不为空
            {
                // The keyword is searched in six columns plus every padded summary column, and the
                // parentheses close after the loop. For example, with maxSummaryCount 2, the
                // clause ends "or 摘要0 like '%k%' or 摘要1 like '%k%')".
                eventInfo = eventInfo.Trim();
                sqlUnionAll += string.Format(
                    " and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", SqlEscape(eventInfo));
                string temp = "";
                for (int i = 0; i < maxSummaryCount; i++)
                {
                    temp += string.Format(" or 摘要" + i + " like '%{0}%'", SqlEscape(eventInfo));
                }
                sqlUnionAll += temp + ")";
            }

            // The 承办时间 range applies only when both dates are given.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))//如果日期不为空
            {
                DateTime ftime;
                ftime = DateTime.Parse("2000-01-01");
                DateTime.TryParse(dateFrom, out ftime);
                // The current thread's culture is switched to zh-CN before both dates are
                // formatted into the SQL text. The change stays on the thread after this method
                // returns.
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime ttime = ToolMethod.GetRightDateTo(dateTo);//给日期加上结束时间
                sqlUnionAll += string.Format(" and 承办时间 >= '{0}' and 承办时间 <= '{1}'", ftime, ttime);
            }

            if (!string.IsNullOrWhiteSpace(operType)) //如果操作类型不为空
            {
                sqlUnionAll += string.Format(" and 操作类型='{0}'", SqlEscape(operType));
            }
            if (!string.IsNullOrWhiteSpace(flowName)) //如果流程名称不为空
            {
                sqlUnionAll += string.Format(" and 流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName)) //如果节点名称不为空
            {
                sqlUnionAll += string.Format(" and 节点名称='{0}'", SqlEscape(flowNodeName));
            }
            if (!string.IsNullOrWhiteSpace(caseState)) //如果案件状态不为空
            {
                sqlUnionAll += string.Format(" and 是否结束 in ({0})", string.Join(",", caseState.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            // Rows flagged deleted are excluded; a null flag counts as not deleted.
            sqlUnionAll += " and (是否删除 is null or 是否删除 <> 1)";
            // The supervision log is the outer side of a left join on case number, so a log entry
            // without a matching work order is still returned with empty GD columns. The station
            // and keyword filters that follow apply to the combined row.
            sqlUnionAll = "select  JG.上报人 as 监管上报人,JG.上报时间 as 监管上报时间,JG.围栏ID,JG.市政施工进度,JG.现场照片,JG.工程名称,JG.施工区域,GD.* from (" + sqlFilterJG + ") JG left join (" + sqlUnionAll + ") GD on JG.工单编号 = GD.工单编号 where 1=1";
            if (!string.IsNullOrWhiteSpace(station)) //如果处理站点不为空
            {
                // 处理站点 comes only from the GD side. Because a null station does not match an IN
                // list, log entries without a work order are dropped whenever this filter is set.
                sqlUnionAll += string.Format(" and 处理站点 in ({0}) ", string.Join(",", station.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrEmpty(eventInfo_JG))
            {
                eventInfo_JG = eventInfo_JG.Trim();
                // The supervision keyword matches either the work-order case number or the project
                // name.
                sqlUnionAll += string.Format(" and (GD.工单编号 like '%{0}%' or JG.工程名称 like '%{0}%')", SqlEscape(eventInfo_JG));
            }
            return sqlUnionAll;
        }
        #endregion

        #region
        /// <summary>
        /// 工程管损日志查询
        /// </summary>
        public List<CustodyInfo> GetCustodyviewBoxWithPaging(int pageSize, int pageIndex,
                    string sortFields, string direction,
                    string station, string dateFrom, string dateTo, string caseState, string userName,
                string pipeChange, out int totalNum, out string statusCode, out string errMsg)
        {
            // Same status contract as the supervision list: "0000" on success, and null with
            // "1004" plus the failure text when the main query fails.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            var returnResult = new List<CustodyInfo>();
            // Only the six project-table filters are passed. All work-order filters keep their
            // defaults, so sysType is "业务系统" and no favourites column is added.
            string sqlSql = GetCustodyviewBoxSqlV2(station, dateFrom, dateTo, caseState, userName, pipeChange);

            // All rectification-report and pipe-damage-report associations are loaded once. They
            // are later counted per case with DataTable.Select.
            string strSql2 = "select * from 工单事件工单关联表 where 事件名称 = '工程整改上报' ";
            DataTable dt1 = DataBaseHelper.ExecuteDataTable(strSql2, new CityServer.Lawer.DbPara[] { });

            string strSql3 = "select * from 工单事件工单关联表 where 事件名称 = '工程管损上报' ";
            DataTable dt2 = DataBaseHelper.ExecuteDataTable(strSql3, new CityServer.Lawer.DbPara[] { });

            // The count is taken on the unpaged SQL.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlSql, ref errMsg);
            // Paging needs all three parameters to be valid. For example, pageSize 20 and
            // pageIndex 3 give a start of 41 and an end of 61. Otherwise every row is returned in
            // builder order.
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))  //如果分页参数与排序参数有效
            {
                int startIndex = pageSize * (pageIndex - 1) + 1;
                int endIndex = pageSize * pageIndex + 1;

                sqlSql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlSql, sortFields,
                                startIndex, endIndex,
                                direction == "desc");
            }
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sqlSql, ref errMsg);

            if (dt == null || errMsg != "")
            {
                //返回执行确切的返回状态代码和错误信息
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            else
            {
                // The case numbers of the fetched page feed one batch delay query.
                var pageIds = dt.AsEnumerable().Select(c => c.Field<string>("工单编号")).ToList();//请求数据的工单
                var delayInfoes = EventMethod.ApplyDelayQuery(pageIds);//事件超时延期次数
                var summaryDetial = new Dictionary<string, List<string>>();//摘要信息
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    var d = dt.Rows[i];
                    var item = new CustodyInfo();
                    item.CaseNo = DBTool.ToString(d["工单编号"]);
                    item.EventCode = DBTool.ToString(d["事件编号"]);
                    item.EventName = DBTool.ToString(d["事件名称"]);
                    item.IsOver = DBTool.ToString(d["是否结束"]);
                    item.EventState = DBTool.ToString(d["事件状态"]);
                    item.Station = DBTool.ToString(d["处理站点"]);
                    // Unlike the supervision list, these times and names come from the work
                    // order's own report columns.
                    item.ReportTime = DBTool.ToDateString(d["上报时间"]);
                    item.ReporterName = DBTool.ToString(d["上报人名称"]);
                    item.ReporterDepart = DBTool.ToString(d["上报人部门"]);
                    item.XY = DBTool.ToString(d["坐标位置"]);
                    item.StepID = DBTool.ToString(d["ID0"]);
                    item.FlowName = DBTool.ToString(d["流程名称"]);
                    item.FlowID = DBTool.ToString(d["流程ID"]);
                    item.ActiveID = DBTool.ToString(d["活动ID"]);
                    // ID, 部门, 时间 and 名称 come from the project-table side. The builder aliased them
                    // to avoid clashing with the same-named work-order columns.
                    item.ID = DBTool.ToString(d["ID"]);
                    item.caseNO = DBTool.ToString(d["工单编号"]);
                    item.QS = DBTool.ToString(d["部门"]);
                    item.SBSJ = DBTool.ToString(d["时间"]);
                    item.SBR = DBTool.ToString(d["名称"]);
                    item.GCMC = DBTool.ToString(d["工程名称"]);
                    item.GCLX = DBTool.ToString(d["工程类型"]);
                    item.JHLD = DBTool.ToString(d["监护路段"]);
                    item.TZSFDY = DBTool.ToString(d["是否已经打印图纸"]);
                    item.SFGWGZ = DBTool.ToString(d["集团公司是否进行供水管线改造"]);
                    item.SFSGJD = DBTool.ToString(d["是否有施工交底记录"]);
                    item.BHXYQDQK = DBTool.ToString(d["管线保护协议签订情况"]);
                    item.JHFASFSC = DBTool.ToString(d["监护方案"]);
                    item.JHZT = DBTool.ToString(d["监护状态"]);

                    // The stored plan value is reduced to "是" when present and "否" when empty.
                    if (!string.IsNullOrEmpty(item.JHFASFSC))
                    {
                        item.JHFASFSC = "是";
                    }
                    else
                    {
                        item.JHFASFSC = "否";
                    }
                    DataRow[] rows = null;
                    // One query per row fetches the daily fence records of every fence whose task
                    // number is this case, across all dates. The sums below therefore cover every
                    // recorded day.
                    string sqlSql2 = "select * from CIV_TRACE_FENCE t inner join CIV_TRACE_FENCE_DAY t1 on t.ID = t1.围栏ID ";
                    sqlSql2 = sqlSql2 + " where t.任务编号 = '" + SqlEscape(item.caseNO) + "'";
                    var dt3 = CityServer.Lawer.DataBaseHelper.ExecuteDataTable(sqlSql2, new CityServer.Lawer.DbPara[] { });
                    // A filter of "1 = 1" returns every row of the table.
                    rows = dt3.Select(" 1 = 1");
                    if (rows.Length == 0)
                    {
                        item.JHSC = "";
                        item.JHLC = "";
                    }
                    else
                    {
                        double timeT = 0.0;
                        double mileageT = 0.0;
                        for (int j = 0; j < rows.Length; j++)
                        {
                            timeT += DBTool.ToDouble(rows[j]["区域内时长"]);
                            mileageT += DBTool.ToDouble(rows[j]["区域内里程"]);
                        }
                        // Seconds are divided by 60, giving minutes rounded to two decimals; for
                        // example 5400 gives 90. Metres become kilometres, so 12500 gives 12.5.
                        item.JHSC = DBTool.ToString(Math.Round(timeT / 60, 2));
                        item.JHLC = DBTool.ToString(Math.Round(mileageT / 1000, 2));
                    }

                    DataRow[] rows1 = null;
                    try
                    {
                        // Quotes in the case number are doubled so the filter expression stays
                        // valid.
                        rows1 = dt1.Select(" 任务编号" + " = '" + SqlEscape(item.caseNO) + "'");
                    }
                    catch (Exception)
                    {
                    }
                    // The number of rectification reports linked to this case, or "0" when none
                    // match.
                    if (rows1.Length == 0)
                    {
                        item.SBZGS = "0";
                    }
                    else
                    {
                        item.SBZGS = rows1.Length.ToString();
                    }

                    DataRow[] rows2 = null;
                    try
                    {
                        // Same count, taken over the pipe-damage reports.
                        rows2 = dt2.Select(" 任务编号" + " = '" + SqlEscape(item.caseNO) + "'");
                    }
                    catch (Exception)
                    {
                    }
                    if (rows2.Length == 0)
                    {
                        item.SBGSS = "0";
                    }
                    else
                    {
                        item.SBGSS = rows2.Length.ToString();
                    }
                    // NextNodeID is always set to "0" for these rows.
                    item.NextNodeID = "0";
                    item.ActiveName = DBTool.ToString(d["节点名称"]);
                    item.UnderTakeTime = DBTool.ToDateString(d["承办时间"]);
                    item.UnderTakeMan = DBTool.ToString(d["承办人"]);
                    item.Direction = DBTool.ToString(d["移交方向"]);
                    item.Opinion = DBTool.ToString(d["承办意见"]);
                    item.BusinessType = DBTool.ToString(d["业务类型"]);
                    // Builds the summary text the same way as the supervision list, with the same
                    // per-call cache keyed by event name.
                    var fieldSummary = new List<string>();
                    if (!summaryDetial.ContainsKey(item.EventName))//得到每个事件的摘要信息
                    {
                        fieldSummary = EventMethod.GetSummaryFieldName(item.BusinessType, item.EventName);
                        summaryDetial.Add(item.EventName, fieldSummary);
                    }
                    else
                    {
                        fieldSummary = summaryDetial[item.EventName];
                    }
                    var summaryFields = fieldSummary[0].Split(',');//每个摘要字段中文名
                    for (int i2 = 0; i2 < summaryFields.Length; i2++)
                    {
                        var summaryValue = dt.Rows[i]["摘要" + i2].ToString();
                        if (string.IsNullOrWhiteSpace(summaryValue)) continue;//根据串EventName不一样写查询值
                        item.Summary += dt.Rows[i]["摘要" + i2].ToString() + " — ";
                        item.SummaryDetail += summaryFields[i2] + "：" + dt.Rows[i]["摘要" + i2].ToString() + "&emsp;";
                    }

                    //判断摘要详细信息末尾是否有多余的&符号
                    int DetailLastLength = item.SummaryDetail.Trim().LastIndexOf('&');
                    if (DetailLastLength >= 0)
                    {
                        if (item.SummaryDetail.Trim().Substring(DetailLastLength).Length == 6)
                        {
                            item.SummaryDetail = item.SummaryDetail.Remove(DetailLastLength).Trim();
                        }
                    }
                    //判断摘要信息末尾是否有多余的—符号
                    int lastLength = item.Summary.Trim().LastIndexOf('—');
                    if (lastLength >= 0)
                    {
                        if (item.Summary.Trim().Substring(lastLength).Length == 1)
                        {
                            item.Summary = item.Summary.Remove(lastLength).Trim();
                        }
                    }

                    item.DoingPage = DBTool.ToString(d["办理页面"]);
                    item.MobileDoingPage = DBTool.ToString(d["手持办理页面"]);
                    item.CloseEvent = DBTool.ToInt(d["关闭事件"]);
                    item.OperType = DBTool.ToString(d["操作类型"]);



                    var overTimeInfos = EventMethod.OverTimeQuery(item.EventCode, item.ActiveName);
                    item.IsOverTime = overTimeInfos[0];
                    item.OverTimeInfo = overTimeInfos[1];
                    item.delayInfo = delayInfoes.Where(delay => delay.caseNo == item.CaseNo).ToList();
                    item.IsApplyDelay = item.delayInfo.Count > 0 ? "1" : "0";//是否超时延期

                    item.BusinessCode = DBTool.ToString(d["业务编码"]);
                    item.EventMainTable = DBTool.ToString(d["事件主表"]);
                    item.FieldGroup = DBTool.ToString(d["字段集"]);
                    item.SummaryField = DBTool.ToString(d["摘要字段"]);
                    item.EventPurview = DBTool.ToString(d["事件权限"]);
                    item.IsCreate = DBTool.ToString(d["是否发起"]);
                    item.IsReport = DBTool.ToString(d["是否上报"]);
                    returnResult.Add(item);

                }
                // Unlike the supervision list, no total row is appended.
                return returnResult;
            }
        }

        /// <summary>
        /// 带参数sql语句封装 具体字段，等价于装饰器模式
        /// </summary>
        public static string GetCustodyviewBoxSqlV2(
            string station = "", string dateFrom = "", string dateTo = "", string caseState = "", string userName = "", string pipeChange = "",
            string sysType = "业务系统",
            string eventType = "", string businessType = "", string operType = "",
            string stationNew = "", string eventState = "", string eventInfo = "",
            string dateFromNew = "", string dateToNew = "", string flowName = "",
            string flowNodeName = "", string caseStateNew = "", string userId = ""
            )
        {
            // The first six parameters filter the project table. The rest filter the work-order
            // union, and GetCustodyviewBoxWithPaging leaves them at their defaults. Apart from the
            // final join, the steps match GetSuperviseLogSqlV2.
            string criteria = "";
            string sqlDictionary = "select * from 工单事件配置表 where 1=1";

            if (!string.IsNullOrWhiteSpace(businessType)) //如果业务类型不为空
            {
                sqlDictionary += string.Format(" and 业务类型 in ({0}) ", string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType)) //如果事件类型不为空
            {
                sqlDictionary += string.Format(" and 事件名称 in ({0}) ", string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }

            // "业务系统" excludes events whose 事件权限 contains ",工程管理". Any other value requires
            // ",value" to appear in it.
            if (!string.IsNullOrWhiteSpace(sysType)) //如果监管平台类型不为空
            {
                switch (sysType)
                {
                    case "业务系统":
                        sqlDictionary += " and 工单事件配置表.事件权限 not like '%,工程管理%'";
                        break;
                    case "工程管理":
                        sqlDictionary += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", SqlEscape(sysType));
                        break;
                    default:
                        sqlDictionary += string.Format(" and 工单事件配置表.事件权限 like '%,{0}%'", SqlEscape(sysType));
                        break;
                }
            }
            var dt = DatabaseHelper.Instance.ExecuteDataTable(sqlDictionary);
            if (dt == null || dt.Rows.Count == 0)
            {
                return "";
            }


            //获得摘要字段的最大数量
            int maxSummaryCount = 0;
            // The largest summary field count decides how many 摘要n columns every branch must emit.
            foreach (DataRow row in dt.Rows)
            {
                int summaryCount = row["摘要字段"].ToString().Split(',').Length;
                maxSummaryCount = Math.Max(summaryCount, maxSummaryCount);
            }

            var sqlUnionAll = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";

            var catalogTables = new List<string>();//创建新增是否删除列的表名

            // Each configured event adds one union branch. Each branch uses the same common
            // columns and summary padding, and tables without 是否删除 are collected for the column to
            // be added.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                var DataRows = dt.Rows[i];
                var summaryFields = DataRows["摘要字段"].ToString().Split(',');
                //获得此主业务数据直接影响的摘要字段的字段类型
                var sqlFieldType = string.Format(@"select * from 工单表字段配置表, information_schema.columns 
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", DataRows["事件主表"].ToString());
                if (summaryFields.Length > 0)
                {
                    sqlFieldType += string.Format(" and 字段名 in ({0})", string.Join(",", summaryFields.Select(a => string.Format("'{0}'", a))));
                }
                var dtFieldType = DatabaseHelper.Instance.ExecuteDataTable(sqlFieldType);

                //遍历摘要字段，如果只有一个摘要字段，其他摘要字段的值为空
                for (int n = 0; n < maxSummaryCount; n++)
                {
                    bool isExist = false;
                    if (summaryFields.Length <= n || summaryFields[n] == "")
                    {
                        sqlUnionAll += string.Format(",'' as 摘要{0}", n);
                        continue;
                    }
                    for (int i2 = 0; i2 < dtFieldType.Rows.Count; i2++)
                    {
                        if (dtFieldType.Rows[i2]["字段名"].ToString().Equals(summaryFields[n]))
                        {
                            //如果字段类型是时间类型，则转成字符型传给后台提供给前台读取
                            if (dtFieldType.Rows[i2]["DATA_TYPE"].ToString().Equals("datetime") || dtFieldType.Rows[i2]["DATA_TYPE"].ToString().Equals("date"))
                            {
                                sqlUnionAll += ", convert(varchar(500)," + summaryFields[n] + ",20) as 摘要" + n;
                            }
                            else
                            {
                                sqlUnionAll += ", convert(varchar(500)," + summaryFields[n] + ") as 摘要" + n;
                            }
                            isExist = true;
                            break;
                        }
                    }
                    //unionall查询出来必须每个同名字段类型是一样的，不然会报错，所以得划分一下
                    if (!isExist)
                    {
                        sqlUnionAll += ",'' as 摘要" + n;
                    }
                }

                //判断是否有当前表，没有把表名保存起来，创建新增，是否删除列
                if (!DatabaseHelper.Instance.ExistColumn(DataRows["事件主表"].ToString(), "是否删除", ref criteria))
                {
                    catalogTables.Add(DataRows["事件主表"].ToString());
                }
                // Each branch reads only its own event's rows from a main table that may be
                // shared.
                sqlUnionAll += " from " + DataRows["事件主表"].ToString() + " where 事件名称 = '" + DataRows["事件名称"].ToString() + "'";
                if (i + 1 >= dt.Rows.Count) break;
                sqlUnionAll += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            }

            //如果有需要新增是否删除列的目录
            if (catalogTables.Count > 0)
            {
                // Adds the int 是否删除 column to the collected tables before the caller runs the SQL.
                var res = DatabaseHelper.Instance.InsertColumn(catalogTables.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref criteria);
            }

            sqlUnionAll = string.Format(@"
            select T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
            ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	        landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	        node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,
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
			) t21 where b=1) landNow on caseJoin.工单编号 = landNow.案件编号 
            join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
            join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
            left join FLOW_USERS users on users.用户ID = landNow.承办人ID
            join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
            join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
            join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", sqlUnionAll);

            if (string.IsNullOrWhiteSpace(userId)) //如果用户ID为空
            {
                sqlUnionAll = string.Format(@"select mainTable.* from ({0}) mainTable ", sqlUnionAll);
            }
            else
            {
                sqlUnionAll = string.Format(@"select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", sqlUnionAll, SqlEscape(userId));
            }
            sqlUnionAll += " where 1=1 ";

            // Work-order station filter, applied to the union's 处理站点. It is separate from the
            // project-table station parameter used further down.
            if (!string.IsNullOrWhiteSpace(stationNew)) //如果处理站点不为空
            {
                sqlUnionAll += string.Format(" and 处理站点 in ({0}) ", string.Join(",", stationNew.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventState)) //如果事件状态不为空
            {
                sqlUnionAll += string.Format(" and 事件状态 in ({0}) ", string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo)) //如果事件信息不为空
            {
                eventInfo = eventInfo.Trim();
                sqlUnionAll += string.Format(
                    " and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", SqlEscape(eventInfo));
                string temp = "";
                for (int i = 0; i < maxSummaryCount; i++)
                {
                    temp += string.Format(" or 摘要" + i + " like '%{0}%'", SqlEscape(eventInfo));
                }
                sqlUnionAll += temp + ")";
            }

            // The 承办时间 range applies only when both dates are given. Like the supervision builder,
            // it switches the thread culture to zh-CN before formatting the dates.
            if (!string.IsNullOrEmpty(dateFromNew) && !string.IsNullOrEmpty(dateToNew))//如果日期不为空
            {
                DateTime ftime;
                ftime = DateTime.Parse("2000-01-01");
                DateTime.TryParse(dateFromNew, out ftime);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                DateTime ttime = ToolMethod.GetRightDateTo(dateToNew);//给日期加上结束时间
                sqlUnionAll += string.Format(" and 承办时间 >= '{0}' and 承办时间 <= '{1}'", ftime, ttime);
            }

            if (!string.IsNullOrWhiteSpace(operType)) //如果操作类型不为空
            {
                sqlUnionAll += string.Format(" and 操作类型='{0}'", SqlEscape(operType));
            }
            if (!string.IsNullOrWhiteSpace(flowName)) //如果流程名称不为空
            {
                sqlUnionAll += string.Format(" and 流程名称 in ({0})", string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName)) //如果节点名称不为空
            {
                sqlUnionAll += string.Format(" and 节点名称='{0}'", SqlEscape(flowNodeName));
            }
            if (!string.IsNullOrWhiteSpace(caseStateNew)) //如果案件状态不为空
            {
                sqlUnionAll += string.Format(" and 是否结束 in ({0})", string.Join(",", caseStateNew.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            // Rows flagged deleted are excluded; a null flag counts as not deleted.
            sqlUnionAll += " and (是否删除 is null or 是否删除 <> 1)";
            // The project table is read with aliases 工单号, 名称, 部门 and 时间. These keep its columns
            // apart from the work-order columns of the same names in the joined result.
            var sqlLaw = "select ID,工单编号 as 工单号,上报人名称 as 名称,上报人部门 as 部门,上报时间 as 时间,工程名称,工程类型,监护路段,是否已经打印图纸,\r\n                                        集团公司是否进行供水管线改造,是否有施工交底记录,管线保护协议签订情况,监护方案,监护状态 from 工程监护工单表 where 1=1";
            if (!string.IsNullOrEmpty(userName))
            {
                sqlLaw = sqlLaw + " and 上报人名称 = '" + SqlEscape(userName) + "'";
            }
            // The station parameter filters on the project reporter's department, not on the
            // work-order station.
            if (!string.IsNullOrEmpty(station))
            {
                sqlLaw = sqlLaw + " and 上报人部门 = '" + SqlEscape(station) + "'";
            }
            // The report-time range applies only when both ends are given. Each end is compared
            // exactly as passed in.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                sqlLaw = sqlLaw + " and 上报时间 >= '" + SqlEscape(dateFrom) + "' and 上报时间 <= '" + SqlEscape(dateTo) + "'";
            }
            if (!string.IsNullOrEmpty(caseState))
            {
                sqlLaw = sqlLaw + " and 监护状态 = '" + SqlEscape(caseState) + "'";
            }
            // The pipe-change filter is an exact match on the stored answer.
            if (!string.IsNullOrEmpty(pipeChange))
            {
                sqlLaw = sqlLaw + " and 集团公司是否进行供水管线改造 = '" + SqlEscape(pipeChange) + "'";
            }

            // An inner join on case number, so only projects that have a matching work order are
            // returned.
            sqlUnionAll = "select t4.*,t5.* from (" + sqlLaw + ") t4 join (" + sqlUnionAll + ") t5 on t4.工单号 = t5.工单编号";
            return sqlUnionAll;
        }
        #endregion

        #region 工程监护围栏逐日统计
        /// <summary>
        /// 工程监护人员逐日统计
        /// </summary>
        /// <param name="statisticDate">统计时间（格式"yyyy-MM-dd"，为空时取当日）</param>
        public static int inFenceDailyStatistic(string statisticDate)
        {

            // Today is used when no date is given or when the text fails to parse.
            DateTime queryDate = DateTime.Today;

            if (!string.IsNullOrWhiteSpace(statisticDate))
            {
                try
                {
                    queryDate = DateTime.Parse(statisticDate);
                }
                catch (Exception)
                {
                    queryDate = DateTime.Today;
                }
            }

            // Loads only active fences that are not deleted, ordered by user.
            DataTable dt = DataBaseHelper.ExecuteDataTable("SELECT * FROM CIV_TRACE_FENCE WHERE 是否执行 = 1 AND (是否删除 = 0 OR 是否删除 IS NULL) ORDER BY 用户ID", new DbPara[] { });
            if (dt == null || dt.Rows.Count == 0)
            {

                return 0;
            }

            Dictionary<int, List<TraceFence>> fenceUserDict = new Dictionary<int, List<TraceFence>>();
            foreach (DataRow row in dt.Rows)
            {
                string areaStrs = DBTool.ToString(row["区域坐标"]);

                // Fences without coordinates, or whose text holds no valid ring, are skipped and
                // produce no record.
                if (string.IsNullOrWhiteSpace(areaStrs))
                {
                    continue;
                }
                TraceFence fence = new TraceFence();
                fence.area = areaStrs;
                // Parses each ring into a point array and a matching bounding rectangle, with the
                // same index in both arrays.
                fence.areaPoints = getMultiPolygonPoints(fence.area, out fence.areaInBoundRect);
                if (fence.areaPoints == null || fence.areaPoints.Length == 0)
                {
                    continue;
                }
                fence.fenceId = DBTool.ToInt(row["ID"]);
                fence.taskCode = DBTool.ToString(row["任务编号"]);
                fence.userId = DBTool.ToInt(row["用户ID"]);
                fence.isActive = DBTool.ToInt(row["是否执行"]);
                fence.isDelete = DBTool.ToInt(row["是否删除"]);
                // Groups fences by user, so each user's GPS track is read once and tested against
                // all of that user's fences.
                if (fenceUserDict.ContainsKey(fence.userId))
                {
                    fenceUserDict[fence.userId].Add(fence);
                }
                else
                {
                    List<TraceFence> fenceList = new List<TraceFence>();
                    fenceList.Add(fence);
                    fenceUserDict.Add(fence.userId, fenceList);
                }
            }
            List<FenceTraceDayRecordJN> recordList = new List<FenceTraceDayRecordJN>();
            foreach (var item in fenceUserDict)
            {
                // Each user contributes zero or more daily records, one per fence where time and
                // distance were recorded.
                var fReList = userInFenceDailyStatistic(item.Key, item.Value, queryDate);
                if (fReList != null && fReList.Count > 0)
                {
                    recordList.AddRange(fReList);
                }
            }

            int result = 0;
            if (recordList.Count > 0)
            {
                // Before inserting, any existing rows for this date and for the fences that
                // produced records are deleted, so rerunning the same day replaces them. The date
                // comes from ToShortDateString, the same form userInFenceDailyStatistic stores in
                // recordDate.
                var fenceIdStr = string.Join(",", recordList.Select(record => record.fenceId));
                DataBaseHelper.ExecuteNonQuery(string.Format("DELETE FROM CIV_TRACE_FENCE_DAY WHERE 记录日期='{0}' AND 围栏ID IN ({1})", queryDate.ToShortDateString(), fenceIdStr), new DbPara[] { });
                // Rows are inserted in batches of at most 1000 per statement. For example, 2500
                // records give 3 batches: indexes 0–999, 1000–1999 and 2000–2499.
                int times = recordList.Count / 1000 + 1;//一次最多1000
                for (int j = 0; j < times; j++)
                {
                    StringBuilder sbSql = new StringBuilder("INSERT INTO CIV_TRACE_FENCE_DAY (围栏ID,到场时间,离场时间,区域内时长,区域内里程,记录日期,区域内非工作时长) VALUES");
                    for (int i = 1000 * j; i < recordList.Count && i < 1000 * (j + 1); i++)
                    {
                        FenceTraceDayRecordJN record = recordList[i];
                        // Every tuple except the first in a batch is preceded by a comma. The
                        // times, the date and the non-work time are quoted; the ID, total time and
                        // distance are not.
                        sbSql.AppendFormat("{0} ({1},'{2}','{3}',{4},{5},'{6}','{7}')", i == j * 1000 ? "" : ",", record.fenceId, record.firstArriveTime, record.lastLeaveTime,
                            record.sumTimeInFence, record.sumDistanceInFence, record.recordDate, record.sumNoWorkTimeInFence);
                    }
                    // The result adds up the affected-row counts of every batch.
                    result += DataBaseHelper.ExecuteNonQuery(sbSql.ToString(), new DbPara[] { });
                }
            }
            // Returns the number of rows inserted. It is 0 when there are no active fences or no
            // records for the day.
            return result;
        }

        /// <summary>
        /// Each match of the ring pattern becomes one polygon with its own bounding rectangle. A
        /// string holding two such objects gives two polygons. When nothing matches, both the
        /// result and rects are null.
        /// </summary>
        private static MapPoint[][] getMultiPolygonPoints(string areaStrs, out Rect[] rects)
        {
            rects = null;
            if (string.IsNullOrEmpty(areaStrs))
            {
                return null;
            }
            // Matches a JSON object with a single ring of at least three [x,y] pairs. Each number
            // needs digits on both sides of a decimal point and has no sign, so a pair such as
            // [120,30] does not match.
            string regex = "{\"rings\":\\[\\[(\\[\\d+\\.\\d+,\\d+\\.\\d+\\],?){3,}\\]\\]}";
            System.Text.RegularExpressions.MatchCollection matchs = System.Text.RegularExpressions.Regex.Matches(areaStrs, regex);

            int mNum = matchs.Count;
            if (mNum == 0)
            {
                return null;
            }
            MapPoint[][] packedPolygon = new MapPoint[mNum][];
            rects = new Rect[mNum];
            for (int i = 0; i < mNum; i++)
            {
                rects[i] = new Rect();
                // The rectangle's corner fields are filled directly through the out parameters.
                packedPolygon[i] = getPolygonPoints(matchs[i].Value, out rects[i].x1, out rects[i].y1, out rects[i].x2, out rects[i].y2);
            }
            return packedPolygon;
        }
        /// <summary>
        /// Parses one matched ring object and returns the points of its first ring in order. The
        /// bounds are reported through the out parameters.
        /// </summary>
        private static MapPoint[] getPolygonPoints(string areaStr, out double minX, out double minY, out double maxX, out double maxY)
        {
            // The bounds start at the opposite extremes so the points can narrow them.
            minY = minX = double.MaxValue;
            maxY = maxX = double.MinValue;
            var points = new List<MapPoint>();
            if (string.IsNullOrEmpty(areaStr))
            {
                return points.ToArray();
            }
            var objj = JsonObject.Parse(areaStr);
            var coordinates = objj["rings"][0];
            // Each element of the first ring is one [x,y] pair.
            foreach (JsonProperty point in coordinates)
            {
                double x = DBTool.ToDouble(point[0]);
                double y = DBTool.ToDouble(point[1]);
                if (x < minX) minX = x; else if (x > maxX) maxX = x;
                if (y < minY) minY = y; else if (y > maxY) maxY = y;
                MapPoint p = new MapPoint(x, y);
                points.Add(p);
            }
            return points.ToArray();
        }
        /// <summary>
        /// For each of the user's fences, computes one day's time, non-work time, distance and
        /// first and last in-fence fix from that user's GPS fixes.
        /// </summary>
        private static List<FenceTraceDayRecordJN> userInFenceDailyStatistic(int userId, List<TraceFence> fenceList, DateTime dateTime)
        {
            List<FenceTraceDayRecordJN> recordList = new List<FenceTraceDayRecordJN>();
            // The culture-dependent short date is reused for the query window, the work-hour
            // bounds and the stored recordDate, so all three use the same form.
            string dayString = dateTime.ToShortDateString();
            string startTime = dayString + " 00:00:00";
            string endTime = dayString + " 23:59:59";

            // Work hours come from the first WORKTIMESET row with this remark. Without such a row,
            // no records are produced for any fence.
            string sql = "select * from WORKTIMESET where REMARK = '监护工作日时长'";
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null || dt.Rows.Count == 0)
            {
                return recordList; 
            }
            // ":00" is appended to the stored start and end, so a value such as 08:30 becomes
            // "<day> 08:30:00".
            string workTimeBegin = dayString + " " + DBTool.ToString(dt.Rows[0]["TIMESTART"]) + ":00" ;
            string workTimeEnd = dayString + " " + DBTool.ToString(dt.Rows[0]["TIMEEND"]) + ":00";

            // No fixes for the day means no records for any fence.
            List<ArrivedPoint> tracePoints = getUserTracePoints(userId, startTime, endTime);
            if (tracePoints == null || tracePoints.Count == 0)
            {
                return recordList;
            }
            foreach (TraceFence fence in fenceList)
            {
                double sumTimeInFence = 0;
                double sumworkTimeInFence = 0;
                double sumDistanceInFence = 0;
                //第一次到该围栏时间
                ArrivedPoint firstPoint = null;
                //最后一次离开围栏时间
                ArrivedPoint lastPoint = null;
                ArrivedPoint prePoint = null;
                // The fixes arrive ordered by time, which the interval sums depend on.
                foreach (ArrivedPoint tracePoint in tracePoints)
                {
                    bool inFence = isPointInPolygon(tracePoint.point, fence.areaPoints, fence.areaInBoundRect);
                    if (!inFence)
                    {
                        // A fix outside the fence clears the previous point, so time spent outside
                        // is never counted when the user comes back in.
                        prePoint = null;
                        continue;
                    }
                    if (firstPoint == null)
                    {
                        firstPoint = tracePoint;
                    }
                    lastPoint = tracePoint;
                    if (prePoint != null)
                    {
                        // A gap of more than 600 seconds is not counted. The current fix still
                        // becomes the previous point, so the next interval is measured from it.
                        double secondsGap = tracePoint.time.Subtract(prePoint.time).TotalSeconds;
                        if (secondsGap > (10 * 60))
                        {
                            //两个打开GPS间隔大于10分钟，则不计算这两个点之间的时长
                            prePoint = tracePoint;
                            continue;
                        }
                        //前后两点都在工作时间之外时，计入非工作时长
                        if (((prePoint.time < Convert.ToDateTime(workTimeBegin) && tracePoint.time < Convert.ToDateTime(workTimeBegin)) 
                            || (prePoint.time > Convert.ToDateTime(workTimeEnd) && tracePoint.time > Convert.ToDateTime(workTimeEnd))))
                        {
                            sumworkTimeInFence += secondsGap;
                        }
                        // The total time includes the non-work intervals.
                        sumTimeInFence += secondsGap;
                        //直线距离，即使是不进行导航也希望能知道走的距离
                        double distance = Math.Sqrt(Math.Pow(tracePoint.point.X - prePoint.point.X, 2) + Math.Pow(tracePoint.point.Y - prePoint.point.Y, 2));
                        sumDistanceInFence += distance;
                    }
                    prePoint = tracePoint;
                }
                // A fence needs both some time and some distance, so a user who never moves inside
                // it produces no record.
                if (sumTimeInFence <= 0 || sumDistanceInFence <= 0)
                {
                    continue;
                }
                FenceTraceDayRecordJN fenceRecord = new FenceTraceDayRecordJN();
                fenceRecord.fenceId = fence.fenceId;
                // Arrival and leave are the first and last fixes found inside the fence, not the
                // exact crossing times.
                fenceRecord.firstArriveTime = firstPoint.time.ToString("yyyy-MM-dd HH:mm:ss");
                fenceRecord.lastLeaveTime = lastPoint.time.ToString("yyyy-MM-dd HH:mm:ss");
                fenceRecord.sumTimeInFence = sumTimeInFence;
                fenceRecord.sumNoWorkTimeInFence = sumworkTimeInFence;
                fenceRecord.sumDistanceInFence = sumDistanceInFence;
                fenceRecord.recordDate = dayString;
                recordList.Add(fenceRecord);
            }
            return recordList;
        }
        /// <summary>
        /// Reads the user's patrol rows within the window. Each tracestr holds fixes separated by
        /// '|', each fix is parsed into a time and a point, and the points keep row order and then
        /// their order within the string.
        /// </summary>
        private static List<ArrivedPoint> getUserTracePoints(int userId, string startTime, string endTime)
        {
            List<ArrivedPoint> tracePoints = new List<ArrivedPoint>();
            // BETWEEN includes both ends, so fixes at exactly 00:00:00 and 23:59:59 are kept.
            string sql = string.Format(@"SELECT * FROM PATROLHISTORY WHERE PATROLERID={0}
                    AND PATROLTIME BETWEEN '{1}' AND '{2}' ORDER BY PATROLTIME", userId, startTime, endTime);
            DataTable dt = DataBaseHelper.ExecuteDataTable(sql, new DbPara[] { });
            if (dt == null || dt.Rows.Count == 0)
            {
                return tracePoints;
            }
            foreach (DataRow row in dt.Rows)
            {
                string traceStr = Convert.ToString(row["tracestr"]);
                //2015-08-25 10:20:35,113.110016_22.330653_34.751999_15.219519_0.000000_0.000000_6.565121_2.540000_none
                foreach (var str in traceStr.Split('|'))
                {
                    if (string.IsNullOrEmpty(str))
                    {
                        continue;
                    }
                    // Each fix is split on both ',' and '_'. With the sample layout, index 0 is
                    // the timestamp, 1 and 2 are x and y, 7 is the speed field and the last is the
                    // location source (8, or 9 in the sample above). Fixes with fewer than 9 parts are dropped.
                    string[] substrs = str.Split(new char[] { ',', '_' });
                    if (substrs.Length <= 8)
                    {
                        continue;
                    }
                    // Fixes whose location source contains "未知" or "NET" are dropped.
                    if (substrs[substrs.Length - 1].Contains("未知") || substrs[substrs.Length - 1].Contains("NET"))
                    {
                        continue;
                    }
                    // Only fixes with a speed strictly between 0 and 25 are kept, so stationary
                    // fixes reporting 0 are dropped.
                    double speed = Convert.ToDouble(substrs[7]);
                    if (speed <= 0 || speed >= 25)
                    {
                        continue;
                    }
                    ArrivedPoint tracePoint = new ArrivedPoint();
                    tracePoint.time = Convert.ToDateTime(substrs[0]);
                    tracePoint.point = new MapPoint(Convert.ToDouble(substrs[1]), Convert.ToDouble(substrs[2]));
                    tracePoints.Add(tracePoint);
                }
            }
            return tracePoints;
        }
        /// <summary>
        /// Returns true when the point lies in any one of the polygons. The bounding rectangle with
        /// the same index is checked first, and only then the polygon test, which counts as inside
        /// when its result is above 0.
        /// </summary>
        private static bool isPointInPolygon(MapPoint point, MapPoint[][] areas, Rect[] rects)
        {
            if (point == null || areas == null || rects == null)
            {
                return false;
            }
            for (int i = 0; i < areas.Length; i++)
            {
                if (Rect.isDotInRect(point, rects[i]) && CalculateTool.CalIsDotinPolygon(point, areas[i]) > 0)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Doubles each single quote so a value stays inside its quoted literal, for example it's
        /// becomes it''s. A null value is returned as null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
