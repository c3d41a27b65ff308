/*
 * Builds filtered, optionally paged list queries over application work orders, completion
 * drawings, pipe projects, payments and water users, and resolves workflow nodes to their
 * registration tables and record IDs. Each paged list method follows the same path: it appends
 * optional WHERE conditions to a base SQL string with quotes doubled by SqlEscape, rejects a
 * malformed sort list, counts the filtered rows into totalNum, wraps the SQL for paging only when
 * page size, page number and sort fields are all given, and maps each DataRow onto a model. Errors
 * are reported through statusCode and errMsg rather than exceptions. "0000" means success, and the
 * paged lists return null with "1004" when sorting or the query fails. All database access goes
 * through DatabaseHelper.Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Robot;
using CityServer.Lawer;
using System.Dynamic;
using MelveTec.WorkFlowDotNet;
using MelveTec.EgovInterface;
using MelveTec;

namespace PelraRel
{
    public partial class ProjectManageOper
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlEscape(string value)
        {
            // Doubling each single quote keeps a value inside the '...' literal it is formatted
            // into, e.g. a'b becomes a''b; null stays null, which string.Format or concatenation
            // then writes as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 判断排序字段是否为“字段名[ asc|desc]”以逗号分隔的列表
        /// </summary>
        private static bool IsSortFieldList(string sortFields)
        {
            // Every comma-separated entry must pass. "ID desc,工单编号" is accepted, while "ID,,工单编号"
            // or a trailing comma yields an empty entry and fails. Chinese column names pass
            // because char.IsLetterOrDigit counts CJK characters as letters.
            foreach (string field in sortFields.Split(','))
            {
                string[] parts = field.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // An entry is a column name optionally followed by one direction word, so zero
                // words or three or more space-separated words are rejected.
                if (parts.Length == 0 || parts.Length > 2)
                    return false;
                // The direction word is compared case-insensitively, so "DESC" passes but
                // "descending" does not.
                if (parts.Length == 2 && !parts[1].Equals("asc", StringComparison.OrdinalIgnoreCase)
                    && !parts[1].Equals("desc", StringComparison.OrdinalIgnoreCase))
                    return false;
                // Only letters, digits, underscore, dot and square brackets are allowed in the
                // name, so a qualified name like t1.[上报时间] passes and anything with quotes,
                // semicolons, parentheses or hyphens fails.
                foreach (char c in parts[0])
                {
                    if (!char.IsLetterOrDigit(c) && c != '_' && c != '.' && c != '[' && c != ']')
                        return false;
                }
            }
            // Reached only when every entry passed; callers skip this check entirely for a blank
            // list.
            return true;
        }

        /// <summary>
        /// Lists application work orders joined with their current workflow activity, finish flag
        /// and history flag. totalNum counts all filtered rows regardless of paging.
        /// </summary>
        public List<ProjectInfoModel> GetProjectInfoWithPaging(int pageSize, int pageNum, string sortFields, string direction,
            string state, string activeName, string caseNo, string projectInfo, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<ProjectInfoModel> infoList = new List<ProjectInfoModel>();
            // DISTINCT removes identical result rows, such as repeats a join can produce. Because
            // <> is never true against NULL, the conditions on 活动名称 and 历史标志 also drop orders that
            // have no matching row in those left-joined tables.
            string sqlstr = @"select distinct t1.*,doing.活动名称,caseJoin.是否结束,fcInfo.历史标志 from dbo.户表报装申请 t1
                            left join FLOWDOINGCASE doing on t1.工单编号 = doing.案件编号
                            left join 工单流程状态表 caseJoin on t1.工单编号 = caseJoin.工单编号
                            left join FLOW_CASEINFO fcInfo on fcInfo.案件编号 = caseJoin.工单编号
                            where t1.工单编号 is not null and t1.工单编号 <> '' and t1.受理编号 <> '' and t1.事件状态 <> '注销' and doing.活动名称 <> '' and fcInfo.历史标志 <> 16";
            // state filters on the raw 是否结束 column value; the 进行中/已完工 labels are only produced
            // later, when rows are mapped.
            if (!string.IsNullOrWhiteSpace(state))
            {
                sqlstr += string.Format(" and caseJoin.是否结束 = '{0}'", SqlEscape(state));
            }

            if (!string.IsNullOrWhiteSpace(activeName))
            {
                sqlstr += string.Format(" and doing.活动名称 = '{0}'", SqlEscape(activeName));
            }

            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                // caseNo is a substring match, so "123" also finds any order whose number merely
                // contains 123.
                sqlstr += string.Format(" and t1.工单编号 like '%{0}%'", SqlEscape(caseNo));
            }

            if (!string.IsNullOrWhiteSpace(projectInfo))
            {
                // One trimmed keyword is matched as a substring against both project name and
                // project address.
                sqlstr += string.Format(" and (t1.工程名称 like '%{0}%' or t1.工程地址 like '%{0}%')", SqlEscape(projectInfo.Trim()));
            }

            // The date range applies only when both ends are given; a one-sided range adds no
            // condition.
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime start = DateTime.Now;
                // TryParse overwrites start even when it fails, leaving DateTime.MinValue instead
                // of the DateTime.Now it was initialised with; the same holds for end.
                DateTime.TryParse(dateFrom, out start);
                DateTime end = DateTime.Now;
                DateTime.TryParse(dateTo, out end);
                // Moving the end one day forward and comparing with < makes dateTo inclusive: a
                // bare day becomes midnight of the next day, so records reported anywhere on that
                // day still match.
                end = end.AddDays(1);

                // start and end are written with DateTime.ToString(), in the current culture's
                // format, and the database parses them from the string literal.
                sqlstr += string.Format(" and t1.上报时间 >= '{0}' and t1.上报时间 < '{1}' ", start.ToString(), end.ToString());
            }

            // Validation runs after the filters are built but before any query, so a bad sort list
            // costs no database round trip.
            if (!string.IsNullOrWhiteSpace(sortFields) && !IsSortFieldList(sortFields))
            {
                statusCode = "1004";
                errMsg = "EX1004:排序字段无效";
                return null;
            }

            // Counted before the paging wrapper is applied, so totalNum is the size of the whole
            // filtered set that the page indices refer to.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlstr, ref errMsg);

            //如果分页参数合法，则查询分页记录
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Row numbers are 1-based: pageSize 10 and pageNum 3 give beginNum 21 and endNum
                // 31. Without a sort list, or with a non-positive size or number, no wrapper is
                // applied and the full filtered set is returned.
                int beginNum = pageSize * (pageNum - 1) + 1;
                int endNum = pageSize * pageNum + 1;
                // Only the exact lowercase string "desc" selects descending; anything else,
                // including "DESC" or null, passes false.
                sqlstr = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlstr,
                    sortFields, beginNum, endNum, direction == "desc" ? true : false);
            }

            // errMsg is overwritten here, so a message left by GetRecordCount does not by itself
            // fail the method.
            DataTable dtResultList = DatabaseHelper.Instance.ExecuteDataTable(sqlstr, out errMsg);
            if (dtResultList == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            foreach (DataRow row in dtResultList.Rows)
            {
                // Columns are read by name, so each one used here must be in the select list,
                // which is t1.* plus the three joined columns.
                ProjectInfoModel infoItem = new ProjectInfoModel();

                infoItem.ID = DBTool.ToString(row["ID"]);
                infoItem.AcceptNO = DBTool.ToString(row["受理编号"]);
                infoItem.CaseNO = DBTool.ToString(row["工单编号"]);
                infoItem.ProjectName = DBTool.ToString(row["工程名称"]);
                infoItem.ProjectAddr = DBTool.ToString(row["工程地址"]);
                infoItem.ActiveName = DBTool.ToString(row["活动名称"]);
                infoItem.ApplyMan = DBTool.ToString(row["申报人姓名"]);
                infoItem.BizType = DBTool.ToString(row["业务性质"]);
                // Only a 是否结束 value that converts to 0 counts as in progress; every other value is
                // labelled finished.
                infoItem.FinishState = (DBTool.ToInt(row["是否结束"]) == 0) ? "进行中" : "已完工";
                // ReportTime uses DBTool's default date format, unlike the yyyy-MM-dd format used
                // for the drawing and old-user lists.
                infoItem.ReportTime = DBTool.ToDateString(row["上报时间"]);
                infoItem.Area = DBTool.ToString(row["工程区域"]);
                infoItem.EventCode = DBTool.ToString(row["事件编号"]);

                infoList.Add(infoItem);
            }

            statusCode = "0000";
            errMsg = "";
            return infoList;
        }

        /// <summary>
        /// Returns the distinct current activity names across all application orders, suitable as
        /// choices for the activeName filter above.
        /// </summary>
        public List<string> GetProjectActiveName(out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";

            // The left join yields a NULL activity for orders with no row in FLOWDOINGCASE; such
            // rows and blank names are dropped in the loop below.
            string sql = @"select distinct doing.活动名称 from dbo.户表报装申请 t1
                            left join FLOWDOINGCASE doing on t1.工单编号 = doing.案件编号";

            DataTable activeNames = DatabaseHelper.Instance.ExecuteDataTable(sql, out errMsg);

            // Failure is judged from errMsg alone, and the message returned to the caller is
            // prefixed with the EX1004 code.
            if (!string.IsNullOrEmpty(errMsg))
            {
                statusCode = "1004";
                errMsg = "EX1004：" + errMsg;
                return null;
            }

            List<string> actives = new List<string>();
            for (int i = 0; i < activeNames.Rows.Count; i++)
            {
                DataRow row = activeNames.Rows[i];
                // DBNull.ToString() returns an empty string, so NULL names reach the whitespace
                // check as "" and are skipped.
                string activeName = row["活动名称"].ToString();
                if (!string.IsNullOrWhiteSpace(activeName))
                    actives.Add(activeName);
            }
            return actives;
        }

        /// <summary>
        /// Lists completion-drawing records, optionally for one work order. Unlike the project
        /// list, caseNo here must match exactly.
        /// </summary>
        public List<MapHookModel> GetMapHookWithPaging(int pageSize, int pageNum, string sortFields, string direction,
            string caseNo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<MapHookModel> infoList = new List<MapHookModel>();
            // "where 1=1" lets every optional filter be appended uniformly as " and ...".
            string sqlstr = @"select * from dbo.户表报装竣工图信息表 where 1=1";
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                sqlstr += string.Format(" and 工单编号 = '{0}'", SqlEscape(caseNo));
            }

            if (!string.IsNullOrWhiteSpace(sortFields) && !IsSortFieldList(sortFields))
            {
                statusCode = "1004";
                errMsg = "EX1004:排序字段无效";
                return null;
            }

            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlstr, ref errMsg);

            //如果分页参数合法，则查询分页记录
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int beginNum = pageSize * (pageNum - 1) + 1;
                int endNum = pageSize * pageNum + 1;
                sqlstr = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlstr,
                    sortFields, beginNum, endNum, direction == "desc" ? true : false);
            }

            // As in the other lists, errMsg from the count is overwritten, and only this query's
            // result decides failure.
            DataTable dtResultList = DatabaseHelper.Instance.ExecuteDataTable(sqlstr, out errMsg);
            if (dtResultList == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取竣工图信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            foreach (DataRow row in dtResultList.Rows)
            {
                MapHookModel infoItem = new MapHookModel();

                infoItem.ID = DBTool.ToString(row["ID"]);
                infoItem.AcceptNO = DBTool.ToString(row["受理编号"]);
                infoItem.CaseNO = DBTool.ToString(row["工单编号"]);
                infoItem.ProjectName = DBTool.ToString(row["工程名称"]);
                infoItem.ProjectAddr = DBTool.ToString(row["工程地址"]);
                infoItem.Map1NO = DBTool.ToString(row["竣工图编号"]);
                infoItem.Map1File = DBTool.ToString(row["竣工图"]);
                infoItem.Reporter = DBTool.ToString(row["上报人"]);
                // ReportDate is formatted as yyyy-MM-dd, dropping the time part.
                infoItem.ReportDate = DBTool.ToDateString(row["上报日期"], "yyyy-MM-dd");

                infoList.Add(infoItem);
            }

            statusCode = "0000";
            errMsg = "";
            return infoList;
        }


        /// <summary>
        /// Lists pipe projects from both the tendered and the self-built project event tables as
        /// one combined, filterable set.
        /// </summary>
        public List<PipeProjectInfoModel> GetPipeProjectInfoWithPaging(int pageSize, int pageNum, string sortFields,
            string direction, string projectSource, string caseNo, string projectInfo, string dateFrom, string dateTo,
            string nodeName, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<PipeProjectInfoModel> infoList = new List<PipeProjectInfoModel>();
            // UNION merges the two sources and removes identical rows. Wrapping the result in
            // derived table T lets the appended filters use bare column names that apply to both
            // halves. The <> conditions on 活动名称 and 历史标志 also drop rows where the left joins found
            // no match.
            string sqlstr = @"select * from
                            (
                            select t1.ID,t1.工单编号,t1.[事件编号],t1.事件状态,t1.工程来源,t1.工程名称,t1.工程地址,t1.上报人名称,t1.上报时间,doing.活动名称,caseJoin.是否结束,fcInfo.历史标志 from dbo.管道招标立项事件 t1
                            left join FLOWDOINGCASE doing on t1.工单编号 = doing.案件编号
                            left join 工单流程状态表 caseJoin on t1.工单编号 = caseJoin.工单编号
                            left join FLOW_CASEINFO fcInfo on fcInfo.案件编号 = caseJoin.工单编号
                            union
                            select t1.ID,t1.工单编号,t1.[事件编号],t1.事件状态,t1.工程来源,t1.工程名称,t1.工程地址,t1.上报人名称,t1.上报时间,doing.活动名称,caseJoin.是否结束,fcInfo.历史标志 from dbo.管道自建立项事件 t1
                            left join FLOWDOINGCASE doing on t1.工单编号 = doing.案件编号
                            left join 工单流程状态表 caseJoin on t1.工单编号 = caseJoin.工单编号
                            left join FLOW_CASEINFO fcInfo on fcInfo.案件编号 = caseJoin.工单编号
                            ) T where 工单编号 is not null and 事件状态 <> '注销' and 活动名称 <> '' and 历史标志 <> 16";
            if (!string.IsNullOrWhiteSpace(projectSource))
            {
                sqlstr += string.Format(" and 工程来源 = '{0}'", SqlEscape(projectSource));
            }

            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                sqlstr += string.Format(" and 工单编号 like '%{0}%'", SqlEscape(caseNo));
            }

            // "全部" is treated like an empty node name and adds no activity filter.
            if (!string.IsNullOrWhiteSpace(nodeName) && !"全部".Equals(nodeName))
            {
                sqlstr += string.Format(" and 活动名称 = '{0}'", SqlEscape(nodeName));
            }

            if (!string.IsNullOrWhiteSpace(projectInfo))
            {
                sqlstr += string.Format(" and (工程名称 like '%{0}%' or 工程地址 like '%{0}%')", SqlEscape(projectInfo.Trim()));
            }

            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime start = DateTime.Now;
                DateTime.TryParse(dateFrom, out start);
                DateTime end = DateTime.Now;
                DateTime.TryParse(dateTo, out end);
                end = end.AddDays(1);

                // The same inclusive-end rule as in the project list applies: dateTo is advanced
                // one day and compared with <.
                sqlstr += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}' ", start.ToString(), end.ToString());
            }

            if (!string.IsNullOrWhiteSpace(sortFields) && !IsSortFieldList(sortFields))
            {
                statusCode = "1004";
                errMsg = "EX1004:排序字段无效";
                return null;
            }

            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlstr, ref errMsg);

            //如果分页参数合法，则查询分页记录
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int beginNum = pageSize * (pageNum - 1) + 1;
                int endNum = pageSize * pageNum + 1;
                sqlstr = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlstr,
                    sortFields, beginNum, endNum, direction == "desc" ? true : false);
            }

            DataTable dtResultList = DatabaseHelper.Instance.ExecuteDataTable(sqlstr, out errMsg);
            if (dtResultList == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            // Only columns listed in both halves of the UNION exist in T, so every column read
            // here must appear in those select lists.
            foreach (DataRow row in dtResultList.Rows)
            {
                PipeProjectInfoModel infoItem = new PipeProjectInfoModel();

                infoItem.ID = DBTool.ToString(row["ID"]);
                infoItem.CaseNO = DBTool.ToString(row["工单编号"]);
                infoItem.ProjectSource = DBTool.ToString(row["工程来源"]);
                // State carries the raw 事件状态, which the query already guarantees is neither NULL
                // nor 注销.
                infoItem.State = DBTool.ToString(row["事件状态"]);
                infoItem.ProjectName = DBTool.ToString(row["工程名称"]);
                infoItem.ProjectAddr = DBTool.ToString(row["工程地址"]);
                infoItem.ActiveName = DBTool.ToString(row["活动名称"]);
                infoItem.FinishState = (DBTool.ToInt(row["是否结束"]) == 0) ? "进行中" : "已完工";
                infoItem.Reporter = DBTool.ToString(row["上报人名称"]);
                infoItem.ReportTime = DBTool.ToDateString(row["上报时间"]);
                infoItem.EventCode = DBTool.ToString(row["事件编号"]);

                infoList.Add(infoItem);
            }

            statusCode = "0000";
            errMsg = "";
            return infoList;
        }

        /// <summary>
        /// 获取管道工程支出列表
        /// </summary>
        public List<PaymentManage> GetPojPaymentWithPaging(int pageSize, int pageNum, string sortFields,
            string direction, string caseno, string paymentType, string getMoneyUnit, out int totalNum,
            out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<PaymentManage> infoList = new List<PaymentManage>();
            // Each filter is optional. Case number and payment category match exactly, while the
            // receiving unit is a substring match.
            string sqlstr = @" select * from [管道工程支出管理信息表]  where 1=1 ";
            if (!string.IsNullOrWhiteSpace(caseno))
            {
                sqlstr += string.Format(" and [工单编号] = '{0}'", SqlEscape(caseno));
            }
            if (!string.IsNullOrWhiteSpace(paymentType))
            {
                sqlstr += string.Format(" and [支出类别] = '{0}'", SqlEscape(paymentType));
            }
            if (!string.IsNullOrWhiteSpace(getMoneyUnit))
            {
                sqlstr += string.Format(" and [收款单位] like '%{0}%'", SqlEscape(getMoneyUnit));
            }

            if (!string.IsNullOrWhiteSpace(sortFields) && !IsSortFieldList(sortFields))
            {
                statusCode = "1004";
                errMsg = "EX1004:排序字段无效";
                return null;
            }

            // The same count-then-page order as the other lists applies, so totalNum reflects all
            // matching payments.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlstr, ref errMsg);

            //如果分页参数合法，则查询分页记录
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int beginNum = pageSize * (pageNum - 1) + 1;
                int endNum = pageSize * pageNum + 1;
                sqlstr = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlstr,
                    sortFields, beginNum, endNum, direction == "desc" ? true : false);
            }

            DataTable dtResultList = DatabaseHelper.Instance.ExecuteDataTable(sqlstr, out errMsg);
            if (dtResultList == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            foreach (DataRow row in dtResultList.Rows)
            {
                PaymentManage infoItem = new PaymentManage();
                infoItem.ID = DBTool.ToString(row["ID"]);
                infoItem.caseNO = DBTool.ToString(row["工单编号"]);
                infoItem.paymentType = DBTool.ToString(row["支出类别"]);
                infoItem.getMoneyUnit = DBTool.ToString(row["收款单位"]);
                infoItem.getMoneyMan = DBTool.ToString(row["收款单位负责人"]);
                infoItem.getMoneyManTel = DBTool.ToString(row["负责人电话"]);
                // The amount is returned as text via DBTool.ToString, not as a number.
                infoItem.payMoneyNum = DBTool.ToString(row["拨款金额"]);
                infoItem.payMoneyRemark = DBTool.ToString(row["拨款备注"]);
                infoItem.payMoneyExcel = DBTool.ToString(row["拨款申请表"]);
                infoList.Add(infoItem);
            }

            statusCode = "0000";
            errMsg = "";
            return infoList;
        }

        /// <summary>
        /// 获取管道工程支出金额统计
        /// </summary>
        public List<float> GetProjectPaymentMoney(string caseno, string paymentType, string getMoneyUnit, out string statusCode, out string errMsg)
        {
            errMsg = "";
            List<float> infoList = new List<float>();
            // Applies the same three filters as GetPojPaymentWithPaging, so the sum covers exactly
            // that list's rows; the total is returned as the list's only element.
            string sqlstr = "select sum(拨款金额) from [管道工程支出管理信息表] where 1=1 ";
            if (!string.IsNullOrWhiteSpace(caseno))
            {
                sqlstr += string.Format(" and [工单编号]='{0}' ", SqlEscape(caseno));
            }
            if (!string.IsNullOrWhiteSpace(paymentType))
            {
                sqlstr += string.Format(" and [支出类别]='{0}' ", SqlEscape(paymentType));
            }
            if (!string.IsNullOrWhiteSpace(getMoneyUnit))
            {
                sqlstr += string.Format(" and [收款单位] like '%{0}%' ", SqlEscape(getMoneyUnit));
            }
            // The SUM comes back as a single scalar converted with DBTool.ToFloat. Query errors
            // surface only through errMsg, while statusCode is still set to "0000".
            float payMoneyNum = DBTool.ToFloat(DatabaseHelper.Instance.ExecuteScalar(sqlstr, ref errMsg));
            infoList.Add(payMoneyNum);

            statusCode = "0000";
            return infoList;
        }

        /// <summary>
        /// 根据流程名获取流程节点名
        /// </summary>
        /// <param name="flowName">流程名</param>
        /// <param name="statusCode">返回状态：0000获取成功，0001获取失败</param>
        /// <param name="errMsg">错误描述</param>
        /// <returns>正确则返回流程节点列表，否则返回空</returns>
        public static List<string> GetProjectFlowNodes(string flowName, out string statusCode, out string errMsg)
        {
            // statusCode and errMsg start as failure values, and success is set only after all
            // nodes are read; a blank flow name is thrown and reported through the catch.
            List<string> nodesList = new List<string>();
            statusCode = "0001";
            errMsg = "流程节点获取错误";
            try
            {
                if (string.IsNullOrWhiteSpace(flowName))
                {
                    throw new Exception("流程名不能为空");
                }

                // The flow ID is looked up among flows whose 流程状态 is 1 and nested as a subquery,
                // so the nodes are fetched in one round trip.
                string strSqlGetFlowId = string.Format(@"select [流程ID] from [FLOWCTRLTBL] 
                                                   where [流程名称]='{0}' and [流程状态]=1", SqlEscape(flowName));
                // Nodes come back ordered by ascending 序号.
                string strSqlGetFlowNodesByFlowId = string.Format(@"select [节点名称] from [FLOWNODE] 
                                                    where [流程ID]=({0}) order by [序号] asc", strSqlGetFlowId);

                DataTable dtNodes = DatabaseHelper.Instance.ExecuteDataTable(strSqlGetFlowNodesByFlowId, out errMsg);
                // A null table means the query failed; its message is rethrown so the catch
                // reports it.
                if (dtNodes == null)
                {
                    throw new Exception(errMsg);
                }

                foreach (DataRow rowItem in dtNodes.Rows)
                {
                    nodesList.Add(DBTool.ToString(rowItem["节点名称"]));
                }

                statusCode = "0000";
                errMsg = "";
                return nodesList;
            }
            catch (Exception ex)
            {
                statusCode = "0001";
                errMsg = ex.Message;
                // On failure the list is returned empty rather than null, so callers can iterate
                // it without a null check.
                return nodesList;
            }
        }

        /// <summary>
        /// 根据流程名和流程节点名获取流程对应登记事件表名
        /// </summary>
        /// <param name="flowName">流程名</param>
        /// <param name="nodeName">节点名</param>
        /// <param name="statusCode">结果代码：0000成功，0001失败</param>
        /// <param name="errMsg">错误描述</param>
        /// <returns>成功则返回表集合，否则为空</returns>
        public static List<string> GetProjectMainTblByFlowInfo(string flowName, string nodeName, out string statusCode, out string errMsg)
        {
            // Looks up, from 工单流程节点配置表, the registration tables configured for one flow node;
            // several rows are possible and are all returned.
            List<string> mainTblList = new List<string>();
            statusCode = "0001";
            errMsg = "流程节点事件表名获取错误";
            try
            {
                if (string.IsNullOrWhiteSpace(flowName))
                {
                    throw new Exception("流程名不能为空");
                }
                if (string.IsNullOrWhiteSpace(nodeName))
                {
                    throw new Exception("节点名不能为空");
                }

                string strSqlGetMainTblName = string.Format(@"select [表名] from [工单流程节点配置表] where 流程名称='{0}' and 节点名称='{1}'", SqlEscape(flowName), SqlEscape(nodeName));


                DataTable dtMainTbl = DatabaseHelper.Instance.ExecuteDataTable(strSqlGetMainTblName, out errMsg);
                if (dtMainTbl == null)
                {
                    throw new Exception(errMsg);
                }

                foreach (DataRow rowItem in dtMainTbl.Rows)
                {
                    mainTblList.Add(DBTool.ToString(rowItem["表名"]));
                }

                statusCode = "0000";
                errMsg = "";
                return mainTblList;
            }
            catch (Exception ex)
            {
                statusCode = "0001";
                errMsg = ex.Message;
                // Failure yields an empty list with "0001".
                // GetProjectMainTblInfoByCaseNoAndFlowInfo treats any count other than one as a
                // reason to skip that node.
                return mainTblList;
            }
        }

        /// <summary>
        /// 根据表名工单号获取对应表的对应记录的ID
        /// </summary>
        /// <returns>成功返回ID，否则为-1</returns>
        public static int GetIDByTableNameAndCaseno(string tableName, string caseno, out string errMsg)
        {
            //工单编号在各表中都是唯一的。

            if (string.IsNullOrWhiteSpace(tableName))
            {
                errMsg = "表名不能为空";
                return -1;
            }
            if (string.IsNullOrWhiteSpace(caseno))
            {
                errMsg = "caseno不能为空";
                return -1;
            }
            // tableName is used as the FROM identifier as given; in
            // GetProjectMainTblInfoByCaseNoAndFlowInfo it comes from 工单流程节点配置表.
            string sqlstr = string.Format("select ID from {0} where 工单编号='{1}'", tableName, SqlEscape(caseno));
            DataTable dt = DatabaseHelper.Instance.ExecuteDataTable(sqlstr, out errMsg);
            // A null table means the query failed, and errMsg keeps the message set by
            // ExecuteDataTable.
            if (dt == null)
            {
                return -1;
            }
            else if (dt.Rows.Count != 1)
            {
                // Zero rows and duplicate rows are both errors, since one work order must map to
                // exactly one record; for example, two matches return -1 with this message.
                errMsg = tableName + " 中工单编号为" + caseno + "的记录数异常";
                return -1;
            }
            else
            {
                errMsg = "";
                // The ID is the first column of the single row, converted with DBTool.ToInt.
                return DBTool.ToInt(dt.Rows[0][0]);
            }
        }

        /// <summary>
        /// 根据业务编号和流程信息获取主要登记表表名和编号
        /// </summary>
        public List<PojModifyModel> GetProjectMainTblInfoByCaseNoAndFlowInfo(string caseno, string flowName, string nodeName,
            out string statusCode, out string errMsg)
        {
            // Collects, for one work order, the registration table, alias and record ID of every
            // node up to and including nodeName in the flow. Nodes are skipped if they lack
            // exactly one table, repeat an alias already seen, or have no record.
            List<PojModifyModel> infoList = new List<PojModifyModel>();
            try
            {
                string strSqlGetFlowId = string.Format(@"select [流程ID] from [FLOWCTRLTBL] 
                                                   where [流程名称]='{0}' and [流程状态]=1", SqlEscape(flowName));
                // The node's 序号 is nested the same way as the flow ID, so the final query needs
                // only one round trip.
                string strSqlGetNodeNo = string.Format(@"select [序号] from FLOWNODE 
                                                    where [流程ID]=({0}) and [节点名称]='{1}'", strSqlGetFlowId, SqlEscape(nodeName));

                // Selecting nodes whose 序号 is at or below nodeName's returns that node and all
                // earlier ones. For example, with nodes at 1, 2 and 3 and nodeName at 2, the first
                // two are returned.
                string strSqlGetAllActDefId = string.Format(@"select distinct [节点名称],[序号] from [FLOWNODE]
                                                where [流程ID]=({0}) and [序号]<=({1}) order by [序号] asc", strSqlGetFlowId, strSqlGetNodeNo);

                DataTable dtActs = DatabaseHelper.Instance.ExecuteDataTable(strSqlGetAllActDefId, out errMsg);
                if (dtActs == null)
                {
                    throw new Exception(errMsg);
                }

                List<string> tblAlias = new List<string>();
                foreach (DataRow rowItem in dtActs.Rows)
                {
                    PojModifyModel tablemodel = new PojModifyModel();
                    string nodeN = DBTool.ToString(rowItem["节点名称"]);
                    // statusCode and errMsg from this call are overwritten later, so a failing
                    // node lookup only skips that node.
                    List<string> tablenames = GetProjectMainTblByFlowInfo(flowName, nodeN, out statusCode, out errMsg);
                    if (tablenames.Count != 1)
                    {
                        continue;
                    }
                    tablemodel.tableName = tablenames[0];

                    string strSqlGetTableAlias = string.Format("select top(1) [别名] from [工单表配置表] where [表名]='{0}'", SqlEscape(tablemodel.tableName));
                    // The first configured alias is used, and a table with no alias falls back to
                    // its own name below.
                    tablemodel.tableAlias = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(strSqlGetTableAlias));
                    if (string.IsNullOrWhiteSpace(tablemodel.tableAlias))
                    {
                        tablemodel.tableAlias = tablemodel.tableName;
                    }

                    // Deduplicating by alias keeps only the earliest node in 序号 order. For
                    // example, if nodes 1 and 3 both map to alias X, one entry from node 1
                    // results.
                    if (tblAlias.Contains(tablemodel.tableAlias))
                    {
                        continue;//如果已有此表记录，则跳过
                    }
                    tblAlias.Add(tablemodel.tableAlias);

                    tablemodel.ID = GetIDByTableNameAndCaseno(tablemodel.tableName, caseno, out errMsg);
                    // This catches the -1 returned for missing, duplicated or failed lookups, and
                    // also any zero or negative ID.
                    if (tablemodel.ID < 1)
                    {
                        continue;
                    }

                    infoList.Add(tablemodel);
                }

                // Success is reported even if every node was skipped, so an empty list with "0000"
                // means no matching records were found.
                statusCode = "0000";
                errMsg = "";
                return infoList;
            }
            catch (Exception ex)
            {
                statusCode = "0001";
                errMsg = ex.Message;
                return infoList;
            }
        }

        /// <summary>
        /// 分页获取户表用户信息列表
        /// </summary>
        public List<UserInfoModel> GetPrjUserInfoWithPaging(int pageSize, int pageNum, string sortFields,
            string direction, string fileNo, string isOnFlow, string isSync, string caseno, string subcaseno, string userInfo, string state,
            string checkMan, int isBack, out int totalNum, out string statusCode, out string errMsg)
        {
            // Lists water-meter users of application projects under many optional filters; isBack
            // decides how subcaseno is interpreted.
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<UserInfoModel> infoList = new List<UserInfoModel>();
            string sqlstr = @" select * from [户表报装用户水表表]  where 1=1 ";
            if (!string.IsNullOrWhiteSpace(caseno))
            {
                sqlstr += string.Format(" and 工单编号 = '{0}'", SqlEscape(caseno));
            }
            // The soft-delete filter is added only when the 是否删除 column exists, so the same code
            // runs against tables with or without it; NULL counts as not deleted.
            bool isCheckDelExsit = DatabaseHelper.Instance.ExistColumn("户表报装用户水表表", "是否删除", ref errMsg);
            if (isCheckDelExsit)
            {
                sqlstr += " and (是否删除 is null or 是否删除=0)";
            }
            if (!string.IsNullOrWhiteSpace(subcaseno))
            {
                // With isBack 1, subcaseno filters by rework order. With isBack 2, fileNo is
                // replaced by the 错乱用户档案编号 stored for subcaseno. Any other value filters by
                // partial-review order.
                if (isBack == 1)
                    sqlstr += string.Format(" and 施工返工工单编号 = '{0}'", SqlEscape(subcaseno));
                else if (isBack == 2)
                {
                    string sql = string.Format("select 错乱用户档案编号 from 立户信息错乱事件 where 工单编号 = '{0}'", SqlEscape(subcaseno));
                    // The caller's fileNo is discarded in this mode. If the lookup comes back
                    // empty, the method returns null just after the fileNo filter, with statusCode
                    // "0000" and totalNum 0.
                    fileNo = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql));
                }
                else
                    sqlstr += string.Format(" and 部分审核工单编号 = '{0}'", SqlEscape(subcaseno));
            }
            if (!string.IsNullOrWhiteSpace(fileNo))
            {
                // fileNo is a comma list turned into a quoted IN list: "A1,B2" becomes in
                // ('A1','B2'). Entries are not trimmed, so "A1, B2" looks for " B2".
                sqlstr += string.Format(" and 档案编号 in ({0}) ", string.Join(",", fileNo.Split(',').Select(code => string.Format("'{0}'", SqlEscape(code)))));
            }

            //半程序终止，后续查询为空
            if (isBack == 2 && string.IsNullOrWhiteSpace(fileNo))
                return null;

            if (!string.IsNullOrWhiteSpace(isSync))
            {
                // Any non-blank isSync other than "已同步" selects unsynchronised rows, where CID is
                // NULL.
                if (isSync == "已同步")
                    sqlstr += string.Format(" and CID is not null");
                else
                    sqlstr += string.Format(" and CID is null");
            }
            if (!string.IsNullOrWhiteSpace(userInfo))
            {
                sqlstr += string.Format(" and (档案编号 like '%{0}%' or 用户名称 like '%{0}%' or 用户地址 like '%{0}%')", SqlEscape(userInfo));
            }

            if (!string.IsNullOrWhiteSpace(state))
            {
                // "未审核" also matches rows whose 审核状态 is NULL.
                if (state == "未审核")
                {
                    sqlstr += string.Format(" and (审核状态 = '{0}' or 审核状态 is null)", SqlEscape(state));
                }
                else
                {
                    sqlstr += string.Format(" and 审核状态 = '{0}'", SqlEscape(state));
                }
            }

            if (!string.IsNullOrWhiteSpace(checkMan))
            {
                sqlstr += string.Format(" and 户表审核负责人 = '{0}'", SqlEscape(checkMan));
            }
            //层层过滤单位新装批量过来的
            if (!string.IsNullOrWhiteSpace(isOnFlow))
            {
                // Any non-blank isOnFlow applies this condition. Because <> is never true against
                // NULL, rows with a NULL 部分审核发起状态 are excluded as well.
                sqlstr += string.Format(" and 部分审核发起状态 <> '已立户' and 部分审核发起状态 <> '已发起'");
            }

            if (!string.IsNullOrWhiteSpace(sortFields) && !IsSortFieldList(sortFields))
            {
                statusCode = "1004";
                errMsg = "EX1004：排序字段无效";
                return null;
            }

            // totalNum counts the filtered user rows before paging is applied.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlstr, ref errMsg);

            //如果分页参数合法，则查询分页记录
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int beginNum = pageSize * (pageNum - 1) + 1;
                int endNum = pageSize * pageNum + 1;
                sqlstr = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlstr,
                    sortFields, beginNum, endNum, direction == "desc" ? true : false);
            }

            DataTable dtResultList = DatabaseHelper.Instance.ExecuteDataTable(sqlstr, out errMsg);
            if (dtResultList == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取用户信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            foreach (DataRow row in dtResultList.Rows)
            {
                var item = new UserInfoModel();

                item.ID = DBTool.ToString(row["ID"]);
                item.CID = DBTool.ToString(row["CID"]);
                item.CaseNO = DBTool.ToString(row["工单编号"]);
                item.FileCode = DBTool.ToString(row["档案编号"]);
                item.UserName = DBTool.ToString(row["用户名称"]);
                item.IdentityCode = DBTool.ToString(row["用户身份证号"]);
                item.Addr = DBTool.ToString(row["用户地址"]);
                item.Tel = DBTool.ToString(row["用户固定电话"]);
                item.Phone = DBTool.ToString(row["用户移动电话"]);
                item.MeterReadType = DBTool.ToString(row["抄表类型"]);
                item.MeterType = DBTool.ToString(row["水表类型"]);
                item.UseWaterType = DBTool.ToString(row["用水性质"]);
                item.MeterDN = DBTool.ToString(row["安装水表口径"]);
                item.ApplyUseWater = DBTool.ToString(row["申请用水量"]);
                item.BankCode = DBTool.ToString(row["开户行编号"]);
                item.BankAccount = DBTool.ToString(row["银行账号"]);
                item.AccountName = DBTool.ToString(row["银行开户名"]);
                item.checkState = DBTool.ToString(row["审核状态"]);
                item.watermeterNo = DBTool.ToString(row["表身号"]);
                item.waterType = DBTool.ToString(row["表身号"]);
                item.x = DBTool.ToString(row["横坐标"]);
                item.y = DBTool.ToString(row["纵坐标"]);
                item.WatersupplyNo = DBTool.ToString(row["供用水合同号"]);
                // The contract date uses DBTool's default date format.
                item.WatersupplyDate = DBTool.ToDateString(row["供用水合同签字日期"]);
                infoList.Add(item);
            }

            statusCode = "0000";
            errMsg = "";
            return infoList;
        }

        /// <summary>
        /// 分页获取老用户信息列表
        /// </summary>
        public List<UserInfoModel> GetOldUserInfoWithPaging(int pageSize, int pageNum, string sortFields,
            string direction, string userInfo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000";
            errMsg = "";

            List<UserInfoModel> infoList = new List<UserInfoModel>();
            string sqlstr = @" select * from [olduser]  where 1=1 ";
            if (!string.IsNullOrWhiteSpace(userInfo))
            {
                // One keyword is matched as a substring against six columns of olduser.
                sqlstr += string.Format(" and (s01_yhmc like '%{0}%' or s01_dz like '%{0}%' or s06_yhbh like '%{0}%' or s01_sbkj like '%{0}%' or s01_bzbh like '%{0}%' or s07_bsh like '%{0}%')", SqlEscape(userInfo));
            }

            if (!string.IsNullOrWhiteSpace(sortFields) && !IsSortFieldList(sortFields))
            {
                statusCode = "1004";
                errMsg = "EX1004：排序字段无效";
                return null;
            }

            totalNum = DatabaseHelper.Instance.GetRecordCount(sqlstr, ref errMsg);

            //如果分页参数合法，则查询分页记录
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int beginNum = pageSize * (pageNum - 1) + 1;
                int endNum = pageSize * pageNum + 1;
                sqlstr = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sqlstr,
                    sortFields, beginNum, endNum, direction == "desc" ? true : false);
            }

            DataTable dtResultList = DatabaseHelper.Instance.ExecuteDataTable(sqlstr, out errMsg);
            if (dtResultList == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取老用户信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }

            foreach (DataRow row in dtResultList.Rows)
            {
                var item = new UserInfoModel();

                item.ID = DBTool.ToString(row["ID"]);
                item.InstallCode = DBTool.ToString(row["s01_bzbh"]);
                item.UserName = DBTool.ToString(row["s01_yhmc"]);
                item.Addr = DBTool.ToString(row["s01_dz"]);
                item.Phone = DBTool.ToString(row["s01_lxdh"]);
                item.MeterDN = DBTool.ToString(row["s01_sbkj"]);
                item.watermeterNo = DBTool.ToString(row["s07_bsh"]);
                item.FileCode = DBTool.ToString(row["s06_yhbh"]);
                item.InstallTeam = DBTool.ToString(row["s02_azd"]);
                // InstallDate is formatted as yyyy-MM-dd.
                item.InstallDate = DBTool.ToDateString(row["s07_zbrq"], "yyyy-MM-dd");
                infoList.Add(item);
            }

            statusCode = "0000";
            errMsg = "";
            return infoList;
        }

        /// <summary>
        ///  根据档案编号多档案查询工程用户表对应档案（含水表表）
        /// </summary>
        public List<int> GetPrjUserInfoByFileCode(string fileCode, string caseNo, out string statusCode, out string errMsg)
        {
            // Checks whether a file code already exists in a given work order; the message on a
            // hit asks the user to add it again.
            statusCode = "0000";
            errMsg = "";

            // Both values are matched exactly. A null fileCode or caseNo becomes an empty string
            // in the concatenation, so it matches only empty values.
            string strWhere = "select * from dbo.户表报装用户水表表 where 档案编号 = '" + SqlEscape(fileCode) + "' and 工单编号='" + SqlEscape(caseNo) + "'";

            int recordCount = DatabaseHelper.Instance.GetRecordCount(strWhere, ref errMsg);

            List<int> recordCounts = new List<int>();
            // Either way the list holds exactly one count: two existing rows give [2] with "1001",
            // and none gives [0] with "0000".
            if (recordCount > 0)
            {
                statusCode = "1001";
                errMsg = "此工程该档案编号已存在，请重新添加";
                recordCounts.Add(recordCount);
            }
            else
            {
                statusCode = "0000";
                errMsg = "";
                recordCount = 0;
                recordCounts.Add(recordCount);
            }
            return recordCounts;
        }

    }
}
