using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelnoDex;
// The ref forms of DatabaseHelper's calls (DatabaseHelperRef's extensions).
using Robot;

namespace TordaNia
{
    /// <summary>
    /// Instance methods run queries and map rows, while the static Get...Sql methods return SQL
    /// text. Even the static builders hit the database, because they read 工单事件配置表, read column
    /// metadata and may add the 是否删除 column to event tables. No field is declared, so calls share
    /// no state through the object; the one state that outlives a call is the culture set on the
    /// calling thread.
    /// </summary>
    public class SubDeviceManageOper
    {
        /// <summary>
        /// Returns the list rows plus totalNum from a separate count query built from the same
        /// filter arguments. Before anything runs, the out values start as totalNum 0, statusCode
        /// "0000" and an empty errMsg. There are two distinct non-success results: an empty list
        /// when the list builder returns an empty string, and null with statusCode "1004" when the
        /// data table comes back null. Both results must be handled differently by whoever consumes
        /// this method.
        /// </summary>
        internal List<SubDeviceCaseItem> GetCaseOverviewBoxWithPaging(int pageSize, int pageIndex, string sortFields, string direction,
            string sysType, string eventType, string businessType, string operType,
           string station, string eventState, string eventInfo,
           string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId,
            string reportDep, string deviceType, string pgdateFrom, string pgdateTo, string tddateFrom, string tddateTo, string qzdateFrom, string qzdateTo, string hfdateFrom, string hfdateTo
           , string isfinish, string sskj, string wxlb, string trainSet
           , out int totalNum, out string statusCode, out string errMsg
           )
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";
            var result = new List<SubDeviceCaseItem>();
            // strSql yields full rows and strSql2 yields only 事件编号. Every argument is passed
            // identically to both builders, which is what keeps totalNum consistent with the
            // listed rows; a new filter parameter has to be threaded through both calls.
            var strSql = GetCaseOverviewBoxSql_subDeviceNew(sysType, eventType, businessType, operType,
               station, eventState, eventInfo,
               dateFrom, dateTo, flowName, flowNodeName, caseState, userId,
                 reportDep, deviceType, pgdateFrom, pgdateTo, tddateFrom, tddateTo, qzdateFrom, qzdateTo, hfdateFrom, hfdateTo, isfinish
                 , sskj, wxlb, trainSet
                 );
            string strSql2 = GetCaseOverviewBoxSql_subDeviceCount(sysType, eventType, businessType, operType,
               station, eventState, eventInfo,
               dateFrom, dateTo, flowName, flowNodeName, caseState, userId,
                 reportDep, deviceType, pgdateFrom, pgdateTo, tddateFrom, tddateTo, qzdateFrom, qzdateTo, hfdateFrom, hfdateTo, isfinish
                 , sskj, wxlb, trainSet
                 );
            // The early return happens before any thread is created or started, so totalNum stays
            // 0 and statusCode stays "0000".
            if (string.IsNullOrEmpty(strSql))
            {
                return result;
            }
            // 多线程
            Robot.CaseThreadMethod robotCase = new Robot.CaseThreadMethod();
            // Both threads receive the same robotCase instance. sqlCount is set here, and sqlDt is
            // set below only after the optional paging rewrite, so neither query text changes once
            // the threads are running.
            robotCase.sqlCount = strSql2;
            System.Threading.Thread threadCount =
                new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(robotCase.GetRecordCount));
            // 没有分页参数则认为不是查询列表页的工单信息，而是为了工作量汇总信息
            if (pageSize > 0 && pageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Worked example: pageSize 20 and pageIndex 3 give startIdx 20*2+1 = 41 and endIdx
                // 20*3+1 = 61, so the two bounds always differ by exactly pageSize. The descending
                // flag is true only for the exact lowercase string "desc"; "DESC" or null sorts
                // the other way.
                int startIdx = pageSize * (pageIndex - 1) + 1;
                int endIdx = pageSize * (pageIndex) + 1;
                strSql = Robot.DatabaseHelper.Instance.Oper.GetPagedQuerySql2(strSql, sortFields, startIdx, endIdx, direction == "desc");
            }
            // Setting sqlDt before threadCount.Start on the next line means that both queries are
            // already fixed on the shared object before the first thread runs.
            robotCase.sqlDt = strSql;
            threadCount.Start(robotCase);
            System.Threading.Thread threadDT = new System.Threading.Thread(new System.Threading.ParameterizedThreadStart(robotCase.GetDataTable));
            threadDT.Start(robotCase);
            // Both joins must finish before count and dt are read. Reading robotCase fields
            // earlier could see values that the worker threads have not yet written.
            threadCount.Join();
            threadDT.Join();
            totalNum = robotCase.count;
            var dt = robotCase.dt;

            // A null dt is the failure signal here. In that case the method returns null rather
            // than an empty list, and errMsg gets the prefix text in front of whatever it already
            // held.
            if (dt == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "查询数据库失败" + errMsg;
                return null;
            }
            // A single EventManageOper instance is reused for the GetReadCaseTime call made for
            // every row.
            EventManageOper eventOpe = new EventManageOper();
            // fieldNameDict caches the GetSummaryFieldName result per event name for the life of
            // this call only. For example, 100 rows spread over 3 event names cause 3 lookups
            // instead of 100.
            Dictionary<string, List<string>> fieldNameDict = new Dictionary<string, List<string>>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                DataRow row = dt.Rows[i];
                SubDeviceCaseItem model = new SubDeviceCaseItem();
                // Every column is read by name through the DataRow indexer, which throws
                // ArgumentException when the data table has no such column. The list query must
                // therefore keep producing all of these names, including the 附属设施工单表 columns read
                // further down.
                model.CaseNo = CityServer.Lawer.DBTool.ToString(row["工单编号"]);
                model.EventCode = CityServer.Lawer.DBTool.ToString(row["事件编号"]);
                model.EventName = CityServer.Lawer.DBTool.ToString(row["事件名称"]);
                model.IsOver = CityServer.Lawer.DBTool.ToString(row["是否结束"]);
                model.EventState = CityServer.Lawer.DBTool.ToString(row["事件状态"]);
                model.Station = CityServer.Lawer.DBTool.ToString(row["处理站点"]);
                model.ReportTime = CityServer.Lawer.DBTool.ToDateString(row["上报时间"]);
                model.ReporterName = CityServer.Lawer.DBTool.ToString(row["上报人名称"]);
                model.ReporterDepart = CityServer.Lawer.DBTool.ToString(row["上报人部门"]);
                // StepID is taken from landNow.ID0, which the list query selects from the
                // current-handler table.
                model.StepID = CityServer.Lawer.DBTool.ToString(row["ID0"]);
                //出现了两个流程名称 一个是CityServer.FLOWCTRLTBL 一个是工单流程状态表 需要排除一下工单流程状态表的 把CityServer.FLOWCTRLTBL流程名称去了
                model.FlowName = CityServer.Lawer.DBTool.ToString(row["流程名称"]);
                model.FlowID = CityServer.Lawer.DBTool.ToString(row["流程ID"]);
                model.ActiveID = CityServer.Lawer.DBTool.ToString(row["活动ID"]);
                // NextNodeID is the fixed string "0" for every row built here.
                model.NextNodeID = "0";
                model.ActiveName = CityServer.Lawer.DBTool.ToString(row["节点名称"]);
                model.UnderTakeTime = CityServer.Lawer.DBTool.ToDateString(row["承办时间"]);
                model.UnderTakeMan = CityServer.Lawer.DBTool.ToString(row["承办人"]);
                model.Opinion = CityServer.Lawer.DBTool.ToString(row["承办意见"]);
                List<string> listFieldName = new List<string>();
                if (!fieldNameDict.ContainsKey(model.EventName))
                {
                    // The first element of the returned list is read as a comma-separated list of
                    // labels. Those labels are matched by position with the 摘要0, 摘要1 and following
                    // columns of the query.
                    listFieldName = EventMethod.GetSummaryFieldName(model.BusinessType, model.EventName, "");
                    fieldNameDict.Add(model.EventName, listFieldName);
                }
                else
                {
                    listFieldName = fieldNameDict[model.EventName];
                }
                // The loop reads column 摘要j for each label. The label count must therefore not
                // exceed the number of 摘要 columns the builder produced (its fiedCount), or the
                // indexer throws. Blank values are skipped: Summary appends the value plus " — ",
                // and SummaryDetail appends label, "：", value and "&emsp;".
                string[] defFieldArr = listFieldName[0].Split(',');
                for (int j = 0; j < defFieldArr.Length; j++)
                {
                    if (!string.IsNullOrWhiteSpace(dt.Rows[i]["摘要" + j].ToString()))
                    {
                        model.Summary += dt.Rows[i]["摘要" + j].ToString() + " — ";
                        model.SummaryDetail += defFieldArr[j] + "：" + dt.Rows[i]["摘要" + j].ToString() + "&emsp;";
                    }
                }
                // This strips the trailing "&emsp;" separator, which is 6 characters long. The
                // length check makes sure the last '&' begins that separator and not some '&'
                // inside a value.
                int lastIdx = model.SummaryDetail.Trim().LastIndexOf('&');
                if (lastIdx >= 0 && model.SummaryDetail.Trim().Substring(lastIdx).Length == 6)
                {
                    model.SummaryDetail = model.SummaryDetail.Remove(lastIdx).Trim();
                }
                // Worked example: values A and B give Summary "A — B — ". Trim gives "A — B —",
                // whose last '—' is the final character, so the substring length is 1; Remove then
                // leaves "A — B ", and Trim gives "A — B". A '—' inside a value is only removed
                // when it is the last character.
                lastIdx = model.Summary.Trim().LastIndexOf('—');
                if (lastIdx >= 0 && model.Summary.Trim().Substring(lastIdx).Length == 1)
                {
                    model.Summary = model.Summary.Remove(lastIdx).Trim();
                }
                model.DoingPage = CityServer.Lawer.DBTool.ToString(row["办理页面"]);
                model.OperType = CityServer.Lawer.DBTool.ToString(row["操作类型"]);
                // OverTimeQuery must return at least two elements: index 0 goes to IsOverTime and
                // index 1 goes to OverTimeInfo. This call and GetReadCaseTime run once per row,
                // with no caching.
                List<string> temp = EventMethod.OverTimeQuery(model.CaseNo, model.ActiveName);
                model.IsOverTime = temp[0];
                model.OverTimeInfo = temp[1];
                model.ReadCaseTime = eventOpe.GetReadCaseTime(model.CaseNo, model.ActiveName, "");
                // 摘要字段 here is the event configuration's field list, which the list query selects
                // as eventConfig.摘要字段.
                model.SummaryField = CityServer.Lawer.DBTool.ToString(row["摘要字段"]);
                // These four columns come from 附属设施工单表 through the fixed T2 column list in
                // GetCaseOverviewBoxSqlV2_Subservice. Because that table is left-joined, they can
                // be null when a work order has no device row.
                model.设施类别 = CityServer.Lawer.DBTool.ToString(row["设施类别"]);
                model.维护内容 = CityServer.Lawer.DBTool.ToString(row["维护内容"]);
                model.设施口径 = CityServer.Lawer.DBTool.ToString(row["设施口径"]);
                model.派工时间 = CityServer.Lawer.DBTool.ToString(row["派工时间"]);
                result.Add(model);
            }
            return result;
        }
        /// <summary>
        /// 新增一个性能优化版本  根据补充时间进行的联查解决乱码问题
        /// </summary>
        public static string GetCaseOverviewBoxSql_subDeviceNew(string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "", string station = "",
           string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "",
           string flowName = "", string flowNodeName = "", string caseState = "", string userId = "", string reportDep = "", string deviceType = "", string pgdateFrom = "", string pgdateTo = "", string tddateFrom = "", string tddateTo = "", string qzdateFrom = "", string qzdateTo = "", string hfdateFrom = "", string hfdateTo = "", string isfinish = "0"
           , string sskj = "", string wxlb = "", string trainSet = ""
           )
        {
            // Starts from the list base built by GetCaseOverviewBoxSqlV2_Subservice, which ends in
            // an open where clause, so every predicate appended here begins with " and". When a
            // filter argument is blank, no predicate is added for it.
            string strSql = GetCaseOverviewBoxSqlV2_Subservice(sysType, eventType, businessType, operType,
                station, eventState, eventInfo,
                dateFrom, dateTo, flowName, flowNodeName, caseState, userId, isfinish, trainSet);
            // These are exact-match filters. Single quotes in the value are doubled by SqlEscape,
            // so a value such as a'b becomes the literal 'a''b'.
            if (!string.IsNullOrWhiteSpace(reportDep))
            {
                strSql = strSql + @" and 上报人部门='" + SqlEscape(reportDep) + "'";
            }
            if (!string.IsNullOrWhiteSpace(deviceType))
            {
                strSql = strSql + @" and 设施类别='" + SqlEscape(deviceType) + "'";
            }
            if (!string.IsNullOrWhiteSpace(sskj))
            {
                strSql = strSql + @" and 设施口径='" + SqlEscape(sskj) + "'";
            }
            if (!string.IsNullOrWhiteSpace(wxlb))
            {
                // The wxlb predicate is added on top of any deviceType filter. For example,
                // deviceType 井室 with wxlb 阀门维修 asks for both 设施类别='井室' and 设施类别='阀门', so no row
                // can match.
                strSql += GetWXLBWhereSql(wxlb);
            }

            // A range filter is added only when both ends are given; one end alone adds nothing.
            // The end day is moved forward by one day and compared with <, so every time on the
            // last chosen day still passes the test. A string that TryParse rejects leaves
            // DateTime.MinValue in the out variable.
            if (!string.IsNullOrEmpty(pgdateFrom) && !string.IsNullOrEmpty(pgdateTo))
            {
                DateTime fDate;
                DateTime tDate;
                DateTime.TryParse(pgdateFrom, out fDate);
                DateTime.TryParse(pgdateTo, out tDate);
                tDate = tDate.AddDays(1);
                // This changes the culture of the calling thread, and the change stays in effect
                // after the method returns. Any later culture-sensitive formatting on that thread,
                // including the fDate.ToString calls in the base builders, uses zh-CN.
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                strSql += string.Format(@" and 派工时间 >= '{0}' and 派工时间 <'{1}'", CityServer.Lawer.DBTool.ToDateString(fDate), CityServer.Lawer.DBTool.ToDateString(tDate));
            }
            if (!string.IsNullOrEmpty(qzdateFrom) && !string.IsNullOrEmpty(qzdateTo))
            {
                DateTime fDate;
                DateTime tDate;
                DateTime.TryParse(qzdateFrom, out fDate);
                DateTime.TryParse(qzdateTo, out tDate);
                tDate = tDate.AddDays(1);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                strSql += string.Format(@" and 签证时间 >= '{0}' and 签证时间 < '{1}'", CityServer.Lawer.DBTool.ToDateString(fDate), CityServer.Lawer.DBTool.ToDateString(tDate));
            }
            if (!string.IsNullOrEmpty(tddateFrom) && !string.IsNullOrEmpty(tddateTo))
            {
                DateTime fDate;
                DateTime tDate;
                DateTime.TryParse(tddateFrom, out fDate);
                DateTime.TryParse(tddateTo, out tDate);
                tDate = tDate.AddDays(1);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                strSql += string.Format(@" and 填单时间 >= '{0}' and 填单时间 < '{1}'", CityServer.Lawer.DBTool.ToDateString(fDate), CityServer.Lawer.DBTool.ToDateString(tDate));
            }
            if (!string.IsNullOrEmpty(hfdateFrom) && !string.IsNullOrEmpty(hfdateTo))
            {
                DateTime fDate;
                DateTime tDate;
                DateTime.TryParse(hfdateFrom, out fDate);
                DateTime.TryParse(hfdateTo, out tDate);
                tDate = tDate.AddDays(1);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                strSql += string.Format(@" and 回复时间 >= '{0}' and 回复时间 < '{1}'", CityServer.Lawer.DBTool.ToDateString(fDate), CityServer.Lawer.DBTool.ToDateString(tDate));
            }
            return strSql;
        }

        /// <summary>
        /// Builds the count counterpart of GetCaseOverviewBoxSql_subDeviceNew by appending the same
        /// predicates in the same order to the count base. Keeping the two methods in step keeps
        /// totalNum consistent with the paged list.
        /// </summary>
        public static string GetCaseOverviewBoxSql_subDeviceCount(string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "", string station = "",
           string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "",
           string flowName = "", string flowNodeName = "", string caseState = "", string userId = "", string reportDep = "", string deviceType = "", string pgdateFrom = "", string pgdateTo = "", string tddateFrom = "", string tddateTo = "", string qzdateFrom = "", string qzdateTo = "", string hfdateFrom = "", string hfdateTo = "", string isfinish = "0"
            , string sskj = "", string wxlb = "",string trainSet = ""
            )
        {
            string strSql = GetCaseOverviewBoxSqlV2_SubserviceCount(sysType, eventType, businessType, operType,
               station, eventState, eventInfo,
               dateFrom, dateTo, flowName, flowNodeName, caseState, userId,isfinish, trainSet);
            if (!string.IsNullOrWhiteSpace(reportDep))
            {
                strSql = strSql + @" and 上报人部门='" + SqlEscape(reportDep) + "'";
            }
            if (!string.IsNullOrWhiteSpace(deviceType))
            {
                strSql = strSql + @" and 设施类别='" + SqlEscape(deviceType) + "'";
            }
            if (!string.IsNullOrWhiteSpace(sskj))
            {
                strSql = strSql + @" and 设施口径='" + SqlEscape(sskj) + "'";
            }
            if (!string.IsNullOrWhiteSpace(wxlb))
            {
                strSql += GetWXLBWhereSql(wxlb);
            }

            if (!string.IsNullOrEmpty(pgdateFrom) && !string.IsNullOrEmpty(pgdateTo))
            {
                DateTime fDate;
                DateTime tDate;
                DateTime.TryParse(pgdateFrom, out fDate);
                DateTime.TryParse(pgdateTo, out tDate);
                tDate = tDate.AddDays(1);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                strSql += string.Format(@" and 派工时间 >= '{0}' and 派工时间 <'{1}'", CityServer.Lawer.DBTool.ToDateString(fDate), CityServer.Lawer.DBTool.ToDateString(tDate));
            }
            if (!string.IsNullOrEmpty(qzdateFrom) && !string.IsNullOrEmpty(qzdateTo))
            {
                DateTime fDate;
                DateTime tDate;
                DateTime.TryParse(qzdateFrom, out fDate);
                DateTime.TryParse(qzdateTo, out tDate);
                tDate = tDate.AddDays(1);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                strSql += string.Format(@" and 签证时间 >= '{0}' and 签证时间 < '{1}'", CityServer.Lawer.DBTool.ToDateString(fDate), CityServer.Lawer.DBTool.ToDateString(tDate));
            }
            if (!string.IsNullOrEmpty(tddateFrom) && !string.IsNullOrEmpty(tddateTo))
            {
                DateTime fDate;
                DateTime tDate;
                DateTime.TryParse(tddateFrom, out fDate);
                DateTime.TryParse(tddateTo, out tDate);
                tDate = tDate.AddDays(1);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                strSql += string.Format(@" and 填单时间 >= '{0}' and 填单时间 < '{1}'", CityServer.Lawer.DBTool.ToDateString(fDate), CityServer.Lawer.DBTool.ToDateString(tDate));
            }
            if (!string.IsNullOrEmpty(hfdateFrom) && !string.IsNullOrEmpty(hfdateTo))
            {
                DateTime fDate;
                DateTime tDate;
                DateTime.TryParse(hfdateFrom, out fDate);
                DateTime.TryParse(hfdateTo, out tDate);
                tDate = tDate.AddDays(1);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                strSql += string.Format(@" and 回复时间 >= '{0}' and 回复时间 < '{1}'", CityServer.Lawer.DBTool.ToDateString(fDate), CityServer.Lawer.DBTool.ToDateString(tDate));
            }
            return strSql;
        }

        /// <summary>
        /// Appends the same device and date predicates as the other two public builders, but on top
        /// of GetCaseOverviewBoxSqlV2. That base exposes every 附属设施工单表 column plus 更新状态 and 坐标位置,
        /// and adds 关注 when userId is given. ExportCase_subDevice builds its query through this
        /// method.
        /// </summary>
        public static string GetCaseOverviewBoxSql_subDevice(string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "", string station = "",
          string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "",
          string flowName = "", string flowNodeName = "", string caseState = "", string userId = "", string reportDep = "", string deviceType = "", string pgdateFrom = "", string pgdateTo = "", string tddateFrom = "", string tddateTo = "", string qzdateFrom = "", string qzdateTo = "", string hfdateFrom = "", string hfdateTo = "", string isfinish = "0"
           , string sskj = "", string wxlb = "", string trainSet = ""
           )
        {
            string strSql = GetCaseOverviewBoxSqlV2(sysType, eventType, businessType, operType,
               station, eventState, eventInfo,
               dateFrom, dateTo, flowName, flowNodeName, caseState, userId,isfinish,trainSet);
            if (!string.IsNullOrWhiteSpace(reportDep))
            {
                strSql = strSql + @" and 上报人部门='" + SqlEscape(reportDep) + "'";
            }
            if (!string.IsNullOrWhiteSpace(deviceType))
            {
                strSql = strSql + @" and 设施类别='" + SqlEscape(deviceType) + "'";
            }
            if (!string.IsNullOrWhiteSpace(sskj))
            {
                strSql = strSql + @" and 设施口径='" + SqlEscape(sskj) + "'";
            }
            if (!string.IsNullOrWhiteSpace(wxlb))
            {
                strSql += GetWXLBWhereSql(wxlb);
            }

            if (!string.IsNullOrEmpty(pgdateFrom) && !string.IsNullOrEmpty(pgdateTo))
            {
                DateTime fDate;
                DateTime tDate;
                DateTime.TryParse(pgdateFrom, out fDate);
                DateTime.TryParse(pgdateTo, out tDate);
                tDate = tDate.AddDays(1);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                strSql += string.Format(@" and 派工时间 >= '{0}' and 派工时间 <'{1}'", CityServer.Lawer.DBTool.ToDateString(fDate), CityServer.Lawer.DBTool.ToDateString(tDate));
            }
            if (!string.IsNullOrEmpty(qzdateFrom) && !string.IsNullOrEmpty(qzdateTo))
            {
                DateTime fDate;
                DateTime tDate;
                DateTime.TryParse(qzdateFrom, out fDate);
                DateTime.TryParse(qzdateTo, out tDate);
                tDate = tDate.AddDays(1);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                strSql += string.Format(@" and 签证时间 >= '{0}' and 签证时间 < '{1}'", CityServer.Lawer.DBTool.ToDateString(fDate), CityServer.Lawer.DBTool.ToDateString(tDate));
            }
            if (!string.IsNullOrEmpty(tddateFrom) && !string.IsNullOrEmpty(tddateTo))
            {
                DateTime fDate;
                DateTime tDate;
                DateTime.TryParse(tddateFrom, out fDate);
                DateTime.TryParse(tddateTo, out tDate);
                tDate = tDate.AddDays(1);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                strSql += string.Format(@" and 填单时间 >= '{0}' and 填单时间 < '{1}'", CityServer.Lawer.DBTool.ToDateString(fDate), CityServer.Lawer.DBTool.ToDateString(tDate));
            }
            if (!string.IsNullOrEmpty(hfdateFrom) && !string.IsNullOrEmpty(hfdateTo))
            {
                DateTime fDate;
                DateTime tDate;
                DateTime.TryParse(hfdateFrom, out fDate);
                DateTime.TryParse(hfdateTo, out tDate);
                tDate = tDate.AddDays(1);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                strSql += string.Format(@" and 回复时间 >= '{0}' and 回复时间 < '{1}'", CityServer.Lawer.DBTool.ToDateString(fDate), CityServer.Lawer.DBTool.ToDateString(tDate));
            }
            return strSql;
        }

        /// <summary>
        /// Maps a maintenance-category label to a fixed predicate on 设施类别 and, for the three 阀门
        /// labels, on 维护内容. 阀门维修 accepts 维护内容 值 '维修' or '拆除'. Any label outside the five listed
        /// adds an empty string, which means no filter.
        /// </summary>
        private static string GetWXLBWhereSql(string wxlb)
        {
            if (wxlb == "阀门维修")
            {
                return " and 设施类别='阀门' and (维护内容='维修' or 维护内容='拆除')";
            }
            else if (wxlb == "阀门更换")
            {
                return " and 设施类别='阀门' and 维护内容='更换'";
            }
            else if (wxlb == "阀门新装")
            {
                return " and 设施类别='阀门' and 维护内容='新装'";
            }
            else if (wxlb == "消防栓维护")
            {
                return " and 设施类别='消防栓'";
            }
            else if (wxlb == "井室整治")
            {
                return " and 设施类别='井室'";
            }

            return "";
        }

        /// <summary>
        /// Doubles each single quote so that the value can sit inside a quoted SQL literal. A null
        /// value is returned as null, and concatenating null into a string adds nothing.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Keeps only the comma-separated parts that parse as int, trimmed. For example, "0, 1,x"
        /// becomes "0,1". When no part parses, the result is an empty string. Callers check the
        /// input with IsNullOrWhiteSpace first, because Split on null would throw.
        /// </summary>
        private static string ToSqlNumberList(string value)
        {
            int number;
            return string.Join(",", value.Split(',').Where(a => int.TryParse(a.Trim(), out number)).Select(a => a.Trim()));
        }
        /// <summary>
        /// 对工单进行涉及内容较多的分页查询（即二次查询、关联查询等）
        /// </summary>
        private static string GetCaseOverviewBoxSqlV2(string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "", string station = "",
            string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "",
            string flowName = "", string flowNodeName = "", string caseState = "", string userId = "", string isFinish = "0",string trainSet = "")
        {
            // defaultField is passed by reference to every ExistColumn call and to the later
            // InsertColumn call, so one variable is shared across all loop iterations.
            string defaultField = "";
            // Starting the where clause with 1=1 lets every optional filter begin with " and",
            // whichever filters are present.
            string strSql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                // A comma list becomes an in list of quoted values. Items are not trimmed, so "a,
                // b" produces 'a',' b' with a leading space in the second value.
                strSql += string.Format(@" and 业务类型 in ({0}) ",
                         string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                strSql += string.Format(@" and 事件名称 in ({0}) ",
                         string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }

            // 业务系统 keeps configuration rows whose 事件权限 does not contain ",工程管理". Every other value
            // keeps rows whose 事件权限 contains a comma followed by that value, so 工程管理 produces the
            // same text the default branch would.
            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        strSql += string.Format(@" and 工单事件配置表.事件权限 not like '%,工程管理%'");
                        break;
                    case "工程管理":
                        strSql += string.Format(@" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        strSql += string.Format(@" and 工单事件配置表.事件权限 like '%,{0}%'", SqlEscape(sysType));
                        break;
                }
            }
            // With no matching configuration the method returns an empty string, and the caller
            // treats that as "nothing to query".
            DataTable businessTypeDT = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql);
            if (businessTypeDT == null || businessTypeDT.Rows.Count == 0)
            {
                return "";
            }
            // fiedCount is the largest number of comma-separated entries in any row's 摘要字段. For
            // example, rows with "a,b" and "c,d,e" give 3. An empty 摘要字段 still splits into one
            // empty entry, which counts as 1.
            int fiedCount = 0;
            foreach (DataRow dr in businessTypeDT.Rows)
            {
                fiedCount = Math.Max(dr["摘要字段"].ToString().Split(',').Length, fiedCount);
            }
            // 获取表所有列名
            strSql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除 ";
            // Each union branch repeats this same fixed base column list and then adds exactly
            // fiedCount 摘要 columns. union all matches columns by position, so every branch has to
            // produce the same count in the same order.
            List<string> listBackTable = new List<string>();
            for (int dtIdx = 0; dtIdx < businessTypeDT.Rows.Count; dtIdx++)
            {
                DataRow businessTypeDR = businessTypeDT.Rows[dtIdx];
                string[] arrField = businessTypeDR["摘要字段"].ToString().Split(',');
                // Reads the metadata of the branch's main table by joining 工单表字段配置表 to
                // information_schema.columns on table and column name, limited to the names in
                // 摘要字段. The rows read here supply DATA_TYPE, which decides how each summary column
                // is converted.
                string sql2 = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", businessTypeDR["事件主表"].ToString());
                if (arrField.Length != 0)
                {
                    sql2 += string.Format(@" and 字段名 in ({0})",
                             string.Join(",", arrField.Select(a => string.Format("'{0}'", a))));
                }
                DataTable dt_contentField = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql2);
                for (int fieldIdx = 0; fieldIdx < fiedCount; fieldIdx++)
                {
                    bool isExist = false;
                    // Worked example, with fiedCount 3 and a row whose 摘要字段 is "a,b": positions 0
                    // and 1 are looked up in the metadata, and position 2 becomes '' as 摘要2. A
                    // blank entry, or a name with no matching metadata row, also becomes an empty
                    // string.
                    if (arrField.Length <= fieldIdx || arrField[fieldIdx] == "")
                    {
                        strSql += ",'' as 摘要" + fieldIdx;
                        continue;
                    }
                    for (int i = 0; i < dt_contentField.Rows.Count; i++)
                    {
                        if (dt_contentField.Rows[i]["字段名"].ToString().Equals(arrField[fieldIdx]))
                        {
                            // datetime and date columns use CONVERT style 20, giving text in the
                            // form yyyy-mm-dd hh:mi:ss. Every other type is converted to
                            // varchar(500) with no style, so all 摘要 columns are text of one type
                            // across the union.
                            if (dt_contentField.Rows[i]["DATA_TYPE"].ToString().Equals("datetime") || dt_contentField.Rows[i]["DATA_TYPE"].ToString().Equals("date"))
                            {
                                strSql += ", convert(varchar(500)," + arrField[fieldIdx] + ",20) as 摘要" + fieldIdx;
                            }
                            else
                            {
                                strSql += ", convert(varchar(500)," + arrField[fieldIdx] + ") as 摘要" + fieldIdx;
                            }
                            isExist = true;
                            break;
                        }
                    }
                    if (!isExist)
                    {
                        strSql += ",'' as 摘要" + fieldIdx;
                    }
                }
                // Main tables for which ExistColumn reports no 是否删除 column are collected here,
                // because every union branch selects 是否删除 and the outer filter tests it.
                if (!Robot.DatabaseHelper.Instance.ExistColumn(businessTypeDR["事件主表"].ToString(), "是否删除", ref defaultField))
                {
                    listBackTable.Add(businessTypeDR["事件主表"].ToString());
                }
                // Each branch is limited to its own 事件名称, because several configured events can
                // share one main table.
                strSql += " from " + businessTypeDR["事件主表"].ToString() + " where 事件名称 = '" + businessTypeDR["事件名称"].ToString() + "'";
                // Stopping after the last configuration row keeps a dangling " union all select"
                // from ending the query.
                if (dtIdx + 1 >= businessTypeDT.Rows.Count)
                {
                    break;
                }
                strSql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除 ";
            }
            if (listBackTable.Count > 0)
            {
                // InsertColumn is called once, after the loop, with every collected table, the
                // column name 是否删除 and the type int.
                Robot.DatabaseHelper.Instance.InsertColumn(listBackTable.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref defaultField);
            }
            string endTime = "";
            // When isFinish is "1", the condition 是否结束=1 goes into the join condition on 工单流程状态表
            // rather than into the outer where clause. Any other value adds no restriction.
            if ("1".Equals(isFinish))
            {
                endTime = " and caseJoin.是否结束=1";
            }
            // The 附属设施工单表 column list is read from the database again on every call to this
            // builder.
            string selectSql = GetSelectSql();
            // T is joined to 工单流程状态表 on 事件编号 and 事件名称, and 附属设施工单表 is left-joined by 工单编号, so work
            // orders with no device row are kept. Rows with no match in the current-handler, flow,
            // node or configuration tables are dropped by the inner joins. A work order appears
            // once for each matching row in CIV_NOW_LANDFLOWGLOB.
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime fDate;
                DateTime tDate;
                DateTime.TryParse(dateFrom, out fDate);
                DateTime.TryParse(dateTo, out tDate);
                tDate = tDate.AddDays(1);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                string timePreSql = string.Format(@" (承办时间 >= '{0}' and 承办时间 <'{1}')", fDate.ToString(), tDate.ToString());
                strSql = string.Format(@"
                select {2}
                ,T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
                ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	            landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	            node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,
                nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
                from ({0}) T
                join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称 {1}
                left join 附属设施工单表 T2 on caseJoin.工单编号=T2.工单编号             
                join [CIV_NOW_LANDFLOWGLOB] landNow on caseJoin.工单编号 = landNow.案件编号 
                join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
                join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
                left join FLOW_USERS users on users.用户ID = landNow.承办人ID
                join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
                join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
                join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称",strSql, endTime,selectSql, timePreSql);
            }
            else
            {
                strSql = string.Format(@"
                select {2}
                ,T.*,eventConfig.业务类型,eventConfig.业务编码,eventConfig.事件主表,eventConfig.字段集,eventConfig.摘要字段,eventConfig.事件权限,eventConfig.是否发起,eventConfig.是否上报
                ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	            landNow.承办时间, landNow.承办意见, landNow.移交方向, caseInfo.流程名称, node.节点ID, node.节点名称,
	            node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,
                nodeConfig.操作类型,flowConfig.办理页面,flowConfig.手持办理页面,flowConfig.关闭事件
                from ({0}) T
                join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称 {1}
                left join 附属设施工单表 T2 on caseJoin.工单编号=T2.工单编号             
                join [CIV_NOW_LANDFLOWGLOB] landNow on caseJoin.工单编号 = landNow.案件编号 
                join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
                join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
                left join FLOW_USERS users on users.用户ID = landNow.承办人ID
                join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
                join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
                join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", strSql, endTime, selectSql);
            }
            // When a user is given, 关注 is 1 when that user has this work order in the follow
            // table, otherwise 0.
            if (string.IsNullOrWhiteSpace(userId))
            {
                strSql = string.Format(@"select mainTable.* from ({0}) mainTable ",strSql);
            }
            else
            {
                strSql = string.Format(@"select mainTable.* from(select mainTable.*,(CASE WHEN fav.工单编号 IS NULL THEN 0 ELSE 1 END ) AS 关注  from ({0}) mainTable LEFT JOIN 工单用户关注表 fav ON mainTable.工单编号 = fav.工单编号 AND fav.用户ID = '{1}') mainTable", strSql, SqlEscape(userId));
            }
            // From here on, every filter applies to the wrapped mainTable, so it can reference
            // both the union's columns and the joined flow columns by their bare names.
            strSql += " where 1=1 ";
            // station and eventState become quoted in lists, in the same way as businessType in
            // the configuration query.
            if (!string.IsNullOrWhiteSpace(station))
            {
                strSql += string.Format(@" and 处理站点 in ({0}) ",
                         string.Join(",", station.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                strSql += string.Format(@" and 事件状态 in ({0}) ",
                         string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                // Worked example: with fiedCount 2 and input x, the filter reads "(事件编号 like '%x%'
                // or … or 节点名称 like '%x%' or 摘要0 like '%x%' or 摘要1 like '%x%')". The text is
                // trimmed first, and the parenthesis is closed after the 摘要 terms.
                eventInfo = SqlEscape(eventInfo.Trim());
                strSql += string.Format(@" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);
                string temp = "";
                for (int fieldIdx = 0; fieldIdx < fiedCount; fieldIdx++)
                {
                    temp += string.Format(" or 摘要" + fieldIdx + " like '%{0}%'", eventInfo);
                }
                strSql += temp + ")";
            }
            if (!string.IsNullOrWhiteSpace(trainSet))
            {
                // Matches 上报人名称 values that end with the given text wrapped in round brackets, for
                // example a name ending in "(X)" when trainSet is X.
                strSql += string.Format(@" and 上报人名称 like '%({0})'", SqlEscape(trainSet));
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime fDate;
                DateTime tDate;
                DateTime.TryParse(dateFrom, out fDate);
                DateTime.TryParse(dateTo, out tDate);
                tDate = tDate.AddDays(1);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                // Unlike the device date ranges, this range formats its bounds with
                // DateTime.ToString, so the text depends on the zh-CN culture set on the line
                // above.
                strSql += string.Format(@" and 承办时间 >= '{0}' and 承办时间 <'{1}'", fDate.ToString(), tDate.ToString());
            }
            if (!string.IsNullOrWhiteSpace(operType))
            {
                strSql += @" and 操作类型='" + SqlEscape(operType) + "'";
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                strSql += string.Format(@" and 流程名称 in ({0})",
                         string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                strSql += @" and 节点名称='" + SqlEscape(flowNodeName) + "'";
            }
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                // 是否结束 is compared with bare numbers taken from ToSqlNumberList, so non-numeric
                // parts of caseState are dropped rather than quoted.
                strSql += string.Format(@" and 是否结束 in ({0})", ToSqlNumberList(caseState));
            }
            // Rows whose 是否删除 is null or any value other than 1 are kept; only an explicit 1
            // excludes a row.
            strSql += " and (是否删除 is null or 是否删除 <> 1)";
            return strSql;
        }
        /// <summary>
        /// 对工单进行涉及内容较多的分页查询（即二次查询、关联查询等）
        /// </summary>
        private static string GetCaseOverviewBoxSqlV2_Subservice(string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "", string station = "",
            string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "",
            string flowName = "", string flowNodeName = "", string caseState = "", string userId = "", string isFinish = "0", string trainSet = "")
        {
            // This is the list base used by the paged query. Its union selects 10 base columns,
            // without 更新状态 and 坐标位置. It joins only seven fixed 附属设施工单表 columns, selects fewer
            // configuration columns and adds no 关注 column; the outer filters are the same as in
            // GetCaseOverviewBoxSqlV2.
            string defaultField = "";
            string strSql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                strSql += string.Format(@" and 业务类型 in ({0}) ",
                         string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                strSql += string.Format(@" and 事件名称 in ({0}) ",
                         string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }

            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        strSql += string.Format(@" and 工单事件配置表.事件权限 not like '%,工程管理%'");
                        break;
                    case "工程管理":
                        strSql += string.Format(@" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        strSql += string.Format(@" and 工单事件配置表.事件权限 like '%,{0}%'", SqlEscape(sysType));
                        break;
                }
            }
            DataTable businessTypeDT = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql);
            if (businessTypeDT == null || businessTypeDT.Rows.Count == 0)
            {
                return "";
            }
            int fiedCount = 0;
            foreach (DataRow dr in businessTypeDT.Rows)
            {
                fiedCount = Math.Max(dr["摘要字段"].ToString().Split(',').Length, fiedCount);
            }
            // 获取表所有列名
            strSql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,是否删除 ";
            List<string> listBackTable = new List<string>();
            for (int dtIdx = 0; dtIdx < businessTypeDT.Rows.Count; dtIdx++)
            {
                DataRow businessTypeDR = businessTypeDT.Rows[dtIdx];
                string[] arrField = businessTypeDR["摘要字段"].ToString().Split(',');
                string sql2 = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", businessTypeDR["事件主表"].ToString());
                if (arrField.Length != 0)
                {
                    sql2 += string.Format(@" and 字段名 in ({0})",
                             string.Join(",", arrField.Select(a => string.Format("'{0}'", a))));
                }
                DataTable dt_contentField = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql2);
                for (int fieldIdx = 0; fieldIdx < fiedCount; fieldIdx++)
                {
                    bool isExist = false;
                    if (arrField.Length <= fieldIdx || arrField[fieldIdx] == "")
                    {
                        strSql += ",'' as 摘要" + fieldIdx;
                        continue;
                    }
                    for (int i = 0; i < dt_contentField.Rows.Count; i++)
                    {
                        if (dt_contentField.Rows[i]["字段名"].ToString().Equals(arrField[fieldIdx]))
                        {
                            if (dt_contentField.Rows[i]["DATA_TYPE"].ToString().Equals("datetime") || dt_contentField.Rows[i]["DATA_TYPE"].ToString().Equals("date"))
                            {
                                strSql += ", convert(varchar(500)," + arrField[fieldIdx] + ",20) as 摘要" + fieldIdx;
                            }
                            else
                            {
                                strSql += ", convert(varchar(500)," + arrField[fieldIdx] + ") as 摘要" + fieldIdx;
                            }
                            isExist = true;
                            break;
                        }
                    }
                    if (!isExist)
                    {
                        strSql += ",'' as 摘要" + fieldIdx;
                    }
                }
                if (!Robot.DatabaseHelper.Instance.ExistColumn(businessTypeDR["事件主表"].ToString(), "是否删除", ref defaultField))
                {
                    listBackTable.Add(businessTypeDR["事件主表"].ToString());
                }
                strSql += " from " + businessTypeDR["事件主表"].ToString() + " where 事件名称 = '" + businessTypeDR["事件名称"].ToString() + "'";
                if (dtIdx + 1 >= businessTypeDT.Rows.Count)
                {
                    break;
                }
                strSql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,是否删除 ";
            }
            if (listBackTable.Count > 0)
            {
                Robot.DatabaseHelper.Instance.InsertColumn(listBackTable.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref defaultField);
            }
            // These are the device columns read into SubDeviceCaseItem. The four time columns are
            // the ones the public builders' date ranges filter on.
            string selectSql = "t2.派工时间,t2.签证时间,t2.填单时间,t2.回复时间,t2.设施类别,t2.维护内容,t2.设施口径"; string endTime = "";
            if ("1".Equals(isFinish))
            {
                endTime = " and caseJoin.是否结束=1";
            }
            strSql = string.Format(@"
                select {2},T.*,eventConfig.业务类型,eventConfig.摘要字段,eventConfig.事件权限
                ,landNow.ID0, landNow.流程ID, landNow.活动ID, landNow.承办人ID, users.名称 as 承办人,
	            landNow.承办时间, landNow.承办意见, caseInfo.流程名称, node.节点ID, node.节点名称,
	            node.节点类型, caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,
                nodeConfig.操作类型,flowConfig.办理页面
                from ({0}) T
                join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称 {1}
                left join 附属设施工单表 T2 on caseJoin.工单编号=T2.工单编号             
                join [CIV_NOW_LANDFLOWGLOB] landNow on caseJoin.工单编号 = landNow.案件编号 
                join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
                join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
                left join FLOW_USERS users on users.用户ID = landNow.承办人ID
                join 工单事件配置表 eventConfig on eventConfig.事件名称 = caseJoin.事件名称
                join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
                join 工单流程配置表 flowConfig on caseJoin.流程名称 = flowConfig.流程名称", strSql,endTime,selectSql);
            // Wrapping the whole join as mainTable lets the filters below refer to columns by
            // their bare names.
            strSql = string.Format(@"select mainTable.* from ({0}) mainTable where 1=1 ", strSql);
            if (!string.IsNullOrWhiteSpace(station))
            {
                strSql += string.Format(@" and 处理站点 in ({0}) ",
                         string.Join(",", station.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                strSql += string.Format(@" and 事件状态 in ({0}) ",
                         string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = SqlEscape(eventInfo.Trim());
                strSql += string.Format(@" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);
                string temp = "";
                for (int fieldIdx = 0; fieldIdx < fiedCount; fieldIdx++)
                {
                    temp += string.Format(" or 摘要" + fieldIdx + " like '%{0}%'", eventInfo);
                }
                strSql += temp + ")";
            }
            if (!string.IsNullOrWhiteSpace(trainSet))
            {
                strSql += string.Format(@" and 上报人名称 like '%({0})'", SqlEscape(trainSet));
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime fDate;
                DateTime tDate;
                DateTime.TryParse(dateFrom, out fDate);
                DateTime.TryParse(dateTo, out tDate);
                tDate = tDate.AddDays(1);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                strSql += string.Format(@" and 承办时间 >= '{0}' and 承办时间 <'{1}'", fDate.ToString(), tDate.ToString());
            }
            if (!string.IsNullOrWhiteSpace(operType))
            {
                strSql += @" and 操作类型='" + SqlEscape(operType) + "'";
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                strSql += string.Format(@" and 流程名称 in ({0})",
                         string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                strSql += @" and 节点名称='" + SqlEscape(flowNodeName) + "'";
            }
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                strSql += string.Format(@" and 是否结束 in ({0})", ToSqlNumberList(caseState));
            }
            strSql += " and (是否删除 is null or 是否删除 <> 1)";
            return strSql;
        }
        /// <summary>
        /// 对工单进行涉及内容较多的分页查询（即二次查询、关联查询等）
        /// </summary>
        private static string GetCaseOverviewBoxSqlV2_SubserviceCount(string sysType = "业务系统", string eventType = "", string businessType = "", string operType = "", string station = "",
            string eventState = "", string eventInfo = "", string dateFrom = "", string dateTo = "",
            string flowName = "", string flowNodeName = "", string caseState = "", string userId = "", string isFinish = "0", string trainSet = "")
        {
            // This is the count base. Its configuration read, union construction, column checks
            // and outer filters repeat GetCaseOverviewBoxSqlV2_Subservice, and the wrapping select
            // differs. Any change to the union or to the filters in one of these builders has to
            // be made in the other as well.
            string defaultField = "";
            string strSql = "select * from 工单事件配置表 where 1=1";
            if (!string.IsNullOrWhiteSpace(businessType))
            {
                strSql += string.Format(@" and 业务类型 in ({0}) ",
                         string.Join(",", businessType.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                strSql += string.Format(@" and 事件名称 in ({0}) ",
                         string.Join(",", eventType.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }

            if (!string.IsNullOrWhiteSpace(sysType))
            {
                switch (sysType)
                {
                    case "业务系统":
                        strSql += string.Format(@" and 工单事件配置表.事件权限 not like '%,工程管理%'");
                        break;
                    case "工程管理":
                        strSql += string.Format(@" and 工单事件配置表.事件权限 like '%,{0}%'", sysType);
                        break;
                    default:
                        strSql += string.Format(@" and 工单事件配置表.事件权限 like '%,{0}%'", SqlEscape(sysType));
                        break;
                }
            }
            DataTable businessTypeDT = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql);
            if (businessTypeDT == null || businessTypeDT.Rows.Count == 0)
            {
                return "";
            }
            int fiedCount = 0;
            foreach (DataRow dr in businessTypeDT.Rows)
            {
                fiedCount = Math.Max(dr["摘要字段"].ToString().Split(',').Length, fiedCount);
            }
            // 获取表所有列名
            strSql = "select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,是否删除 ";
            List<string> listBackTable = new List<string>();
            for (int dtIdx = 0; dtIdx < businessTypeDT.Rows.Count; dtIdx++)
            {
                DataRow businessTypeDR = businessTypeDT.Rows[dtIdx];
                string[] arrField = businessTypeDR["摘要字段"].ToString().Split(',');
                string sql2 = string.Format(@"select * from  工单表字段配置表 with(nolock), information_schema.columns with(nolock)  
                                        where 表名 = '{0}' 
                                        and 工单表字段配置表.表名 = information_schema.columns.TABLE_NAME 
                                        and 工单表字段配置表.字段名 = information_schema.columns.COLUMN_NAME", businessTypeDR["事件主表"].ToString());
                if (arrField.Length != 0)
                {
                    sql2 += string.Format(@" and 字段名 in ({0})",
                             string.Join(",", arrField.Select(a => string.Format("'{0}'", a))));
                }
                DataTable dt_contentField = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql2);
                for (int fieldIdx = 0; fieldIdx < fiedCount; fieldIdx++)
                {
                    bool isExist = false;
                    if (arrField.Length <= fieldIdx || arrField[fieldIdx] == "")
                    {
                        strSql += ",'' as 摘要" + fieldIdx;
                        continue;
                    }
                    for (int i = 0; i < dt_contentField.Rows.Count; i++)
                    {
                        if (dt_contentField.Rows[i]["字段名"].ToString().Equals(arrField[fieldIdx]))
                        {
                            if (dt_contentField.Rows[i]["DATA_TYPE"].ToString().Equals("datetime") || dt_contentField.Rows[i]["DATA_TYPE"].ToString().Equals("date"))
                            {
                                strSql += ", convert(varchar(500)," + arrField[fieldIdx] + ",20) as 摘要" + fieldIdx;
                            }
                            else
                            {
                                strSql += ", convert(varchar(500)," + arrField[fieldIdx] + ") as 摘要" + fieldIdx;
                            }
                            isExist = true;
                            break;
                        }
                    }
                    if (!isExist)
                    {
                        strSql += ",'' as 摘要" + fieldIdx;
                    }
                }
                if (!Robot.DatabaseHelper.Instance.ExistColumn(businessTypeDR["事件主表"].ToString(), "是否删除", ref defaultField))
                {
                    listBackTable.Add(businessTypeDR["事件主表"].ToString());
                }
                strSql += " from " + businessTypeDR["事件主表"].ToString() + " where 事件名称 = '" + businessTypeDR["事件名称"].ToString() + "'";
                if (dtIdx + 1 >= businessTypeDT.Rows.Count)
                {
                    break;
                }
                strSql += " union all select 事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,是否删除 ";
            }
            if (listBackTable.Count > 0)
            {
                Robot.DatabaseHelper.Instance.InsertColumn(listBackTable.ToArray(), new string[] { "是否删除" }, new string[] { "int" }, ref defaultField);
            }
            string selectSql = "t2.派工时间,t2.签证时间,t2.填单时间,t2.回复时间,t2.设施类别,t2.维护内容,t2.设施口径"; string endTime = "";
            if ("1".Equals(isFinish))
            {
                endTime = " and caseJoin.是否结束=1";
            }
            // This is a lighter version of the list join without user, event and flow configuration
            // joins. The node configuration is left-joined for 操作类型. The
            // remaining columns are the ones the shared filters reference.
            strSql = string.Format(@"
                select {2},T.*
                ,landNow.承办时间,  caseInfo.流程名称, node.节点名称,
	            caseJoin.工单编号, caseJoin.开始时间, caseJoin.结束时间,caseJoin.是否结束,nodeConfig.操作类型
                from ({0}) T
                join 工单流程状态表 caseJoin on T.事件编号 = caseJoin.事件编号 and T.事件名称 = caseJoin.事件名称 {1}
                left join 附属设施工单表 T2 on caseJoin.工单编号=T2.工单编号             
                join [CIV_NOW_LANDFLOWGLOB] landNow on caseJoin.工单编号 = landNow.案件编号 
                join FLOWCTRLTBL caseInfo on caseInfo.流程ID = landNow.流程ID and caseJoin.流程名称 = caseInfo.流程名称
                join FLOWNODE node on node.活动ID = landNow.活动ID and landNow.流程ID = node.流程ID
                left join 工单流程节点配置表 nodeConfig on caseJoin.流程名称 = nodeConfig.流程名称 and node.节点名称 = nodeConfig.节点名称
                ", strSql, endTime, selectSql);
            // Only 事件编号 is selected. Every column the filters below and the public builders
            // reference must still be produced by the inner select, because the filters run on
            // mainTable.
            strSql = string.Format(@"select mainTable.事件编号 from ({0}) mainTable ", strSql);
            strSql += " where 1=1 ";
            if (!string.IsNullOrWhiteSpace(station))
            {
                strSql += string.Format(@" and 处理站点 in ({0}) ",
                         string.Join(",", station.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                strSql += string.Format(@" and 事件状态 in ({0}) ",
                         string.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(eventInfo))
            {
                eventInfo = SqlEscape(eventInfo.Trim());
                strSql += string.Format(@" and (事件编号 like '%{0}%' or 工单编号 like '%{0}%' or 上报人名称 like '%{0}%' or 上报人部门 like '%{0}%' or 流程名称 like '%{0}%' or 节点名称 like '%{0}%'", eventInfo);
                string temp = "";
                for (int fieldIdx = 0; fieldIdx < fiedCount; fieldIdx++)
                {
                    temp += string.Format(" or 摘要" + fieldIdx + " like '%{0}%'", eventInfo);
                }
                strSql += temp + ")";
            }
            if (!string.IsNullOrWhiteSpace(trainSet))
            {
                strSql += string.Format(@" and 上报人名称 like '%({0})'", SqlEscape(trainSet));
            }
            if (!string.IsNullOrEmpty(dateFrom) && !string.IsNullOrEmpty(dateTo))
            {
                DateTime fDate;
                DateTime tDate;
                DateTime.TryParse(dateFrom, out fDate);
                DateTime.TryParse(dateTo, out tDate);
                tDate = tDate.AddDays(1);
                System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture("zh-CN");
                strSql += string.Format(@" and 承办时间 >= '{0}' and 承办时间 <'{1}'", fDate.ToString(), tDate.ToString());
            }
            if (!string.IsNullOrWhiteSpace(operType))
            {
                strSql += @" and 操作类型='" + SqlEscape(operType) + "'";
            }
            if (!string.IsNullOrWhiteSpace(flowName))
            {
                strSql += string.Format(@" and 流程名称 in ({0})",
                         string.Join(",", flowName.Split(',').Select(a => string.Format("'{0}'", SqlEscape(a)))));
            }
            if (!string.IsNullOrWhiteSpace(flowNodeName))
            {
                strSql += @" and 节点名称='" + SqlEscape(flowNodeName) + "'";
            }
            if (!string.IsNullOrWhiteSpace(caseState))
            {
                strSql += string.Format(@" and 是否结束 in ({0})", ToSqlNumberList(caseState));
            }
            strSql += " and (是否删除 is null or 是否删除 <> 1)";
            return strSql;
        }

        /// <summary>
        /// Lists the columns of 附属设施工单表 from syscolumns and returns them prefixed with "T2." and
        /// joined by commas. Columns that share a name with the union's base columns are left out,
        /// as are ID and 工单编号, so that no output column name repeats one from T. For example,
        /// columns ID, 工单编号, 设施类别 and 派工时间 give "T2.设施类别,T2.派工时间".
        /// </summary>
        private static string GetSelectSql()
        {
            List<string> listRet = new List<string>();
            string defaultField = "select name from syscolumns where id=Object_Id('附属设施工单表')";
            var dr = Robot.DatabaseHelper.Instance.ExecuteDataTable(defaultField);
            string tempFiled = "事件名称,事件编号,事件状态,上报人名称,上报人部门,上报时间,更新时间,上报站点,处理站点,更新状态,坐标位置,是否删除";
            string[] tempFiledArr = tempFiled.Split(',');
            foreach (DataRow row in dr.Rows)
            {
                string filedName = CityServer.Lawer.DBTool.ToString(row["name"]);
                if (!tempFiledArr.Contains(filedName) && filedName!="ID" && filedName != "工单编号")
                {
                    listRet.Add("T2." + CityServer.Lawer.DBTool.ToString(row["name"]));
                }
            }
            return string.Join(",",listRet);
        }

        /// <summary>
        /// Returns the distinct 上报人部门 values from 附属设施事件表; grouping by the single column is what
        /// removes duplicates. On a null table it sets statusCode "0001" and an error text and
        /// returns an empty list, never null.
        /// </summary>
        internal List<string> GetReportDepList(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            var result = new List<string>();
            string sql = "select [上报人部门] from [附属设施事件表] group by [上报人部门]";
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null)
            {
                statusCode = "0001";
                errMsg = "网络错误";
                return result;
            }
            foreach (DataRow row in dt.Rows)
            {
                result.Add(CityServer.Lawer.DBTool.ToString(row["上报人部门"]));
            }
            return result;
        }
        /// <summary>
        /// Works the same way as GetReportDepList, but for the distinct 设施类别 values of 附属设施工单表.
        /// </summary>
        internal List<string> GetDeviceTypeList(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            var result = new List<string>();
            string sql = "select [设施类别] from [附属设施工单表] group by [设施类别]";
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (dt == null)
            {
                statusCode = "0001";
                errMsg = "网络错误";
                return result;
            }
            foreach (DataRow row in dt.Rows)
            {
                result.Add(CityServer.Lawer.DBTool.ToString(row["设施类别"]));
            }
            return result;
        }
        internal string ExportCase_subDevice(string sortFields, string direction,
           string sysType, string eventType, string businessType, string operType,
           string station, string eventState, string eventInfo,
           string dateFrom, string dateTo, string flowName, string flowNodeName, string caseState, string userId,
           string reportDep, string deviceType,
            string pgdateFrom, string pgdateTo, string tddateFrom, string tddateTo, string qzdateFrom, string qzdateTo, string hfdateFrom, string hfdateTo
           )
        {
            // Builds the query through the wider builder with isfinish "0" and blank sskj, wxlb
            // and trainSet, so those filters are never applied here. No paging is added, so every
            // matching row is exported.
            string strSql = GetCaseOverviewBoxSql_subDevice(sysType, eventType, businessType, operType,
               station, eventState, eventInfo,
               dateFrom, dateTo, flowName, flowNodeName, caseState, userId,
                 reportDep, deviceType, pgdateFrom, pgdateTo, tddateFrom, tddateTo, qzdateFrom, qzdateTo, hfdateFrom, hfdateTo
                 , "0", "", "", ""
                 );
            // Projects a fixed set of columns from the built query. 工单编号 is renamed 工单号 and 节点名称
            // is renamed 工单状态, so these names become the exported column headers.
            strSql = " select [工单编号] 工单号,[设施故障地址],设施类别,派工时间,维护内容,处理结果,节点名称 工单状态,井室类型,回复时间,信息来源,GIS编号,上报人名称,上报人部门 from ( " + strSql + " ) T";
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql);
            // A failed query returns null before any file is created.
            if (dt == null)
            {
                return null;
            }
            string skey = string.Empty;
            string ret = "";
            // The file name is 附属设施 followed by today's date in yyyy-MM-dd form, so exports made
            // on the same day get the same name.
            string fileName = "附属设施" + DateTime.Now.ToString("yyyy-MM-dd"); ;
            return Robot.ExportOper.Export2Excel(dt, fileName, out skey, out ret, null);
        }
        /// <summary>
        /// 设施所 工单根据
        /// 流程名称 = 附属设施处理流程  and 活动名称=审核  OR 附属设施处理流程  and 活动名称=签证
        /// 以发现附属设施的数据存在问题问题可以忽略只处理 下面逻辑
        /// 信息不同的记录 只保留第一次补救的 下面的删除
        /// </summary>
        /// <returns></returns>
        internal string FSSSDATAFIX()
        {
            // Reads every handler row of 附属设施处理流程 at activity 审核 or 签证. This one table drives all
            // the decisions below, and it is not re-read after deletes.
            string strSql = @"select * FROM [FLOWDOINGCASE]
                           where 流程名称 = '附属设施处理流程' and(活动名称 = '审核' or 活动名称 = '签证')";
            DataTable dt = Robot.DatabaseHelper.Instance.ExecuteDataTable(strSql);
            if (dt == null)
            {
                return "";
            }
            List<string> retList = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                string ajid = CityServer.Lawer.DBTool.ToString(row["案件编号"]);
                int dealID = CityServer.Lawer.DBTool.ToInt(row["承办人ID"]);
                // Cases with exactly one row in that snapshot are left alone. Because deletes do
                // not change dt, later rows of the same case still count rows that an earlier
                // iteration of this run has already deleted.
                if (dt.Select("案件编号='" + ajid + "'").Length == 1)
                {
                    continue;
                }
                // Finds groups of type 2 whose names start with 站点 and have at least one more
                // character, since _ is a single-character wildcard in LIKE, among the groups the
                // handler belongs to through FLOW_USER_ROLE.
                string s2 = string.Format(@"select * from dbo.FLOW_GROUPS where 机构ID 
                                        in (
                                            SELECT
                                                [机构ID]
                                            FROM[FLOW_USER_ROLE]
                                            where[用户ID] = {0}
                                        ) and 类型 = 2 and 名称 like '站点_%'", dealID);
                DataTable chuzhanDt = Robot.DatabaseHelper.Instance.ExecuteDataTable(s2);
                string selectSql = "select 处理站点 from [附属设施事件表] where [工单编号]='" + ajid + "'";
                // The work order's 处理站点 is read as a scalar. A blank result skips the row, so no
                // deletion happens for a case that has no station.
                string chuzhanjid = CityServer.Lawer.DBTool.ToString(Robot.DatabaseHelper.Instance.ExecuteScalar(selectSql));
                if (string.IsNullOrWhiteSpace(chuzhanjid))
                {
                    continue;
                }
                // A handler in a group whose 名称 exactly equals the work order's station is kept.
                // Only handlers with no such group reach the delete.
                if (chuzhanDt.Select("名称='" + chuzhanjid + "'").Length > 0)
                {
                    continue;
                }
                string str1 = "";
                string s1 = string.Format(@"delete FLOWDOINGCASE where 案件编号='{0}' and 承办人ID={1}", ajid, dealID);
                string s3 = string.Format(@"delete LANDFLOWGLOB where 案件编号='{0}' and 承办人ID={1}", ajid, dealID);
                // Both deletes go in one batch separated by ";", removing this handler's rows for
                // this case from FLOWDOINGCASE and LANDFLOWGLOB together.
                Robot.DatabaseHelper.Instance.ExecuteNonQueryMul(s1 + ";" + s3, ref str1);
                // Each case and handler pair is recorded once as "case:handler", even if the loop
                // reaches it again through another row.
                if (!retList.Contains(ajid + ":" + dealID))
                {
                    retList.Add(ajid + ":" + dealID);
                }
            }
            // Returns the pairs joined with commas. The result is an empty string when the source
            // query returns null or nothing is deleted.
            return string.Join(",", retList);
        }
    }
}
