/*
 * Runs the project-management, patrol-feedback and event-statistics queries by building SQL text
 * and mapping the rows into model lists. Most list methods follow one path: start from a base
 * select ending in 'where 1=1', append one 'and' clause per non-blank filter with quoted values
 * passed through EscapeSql, count every matching row into totalNum, optionally rewrite the text
 * for one page, run it through DatabaseHelper.Instance, then copy columns into models. Callers
 * read the outcome from the out pair statusCode/errMsg, where "0000" with an empty message means
 * success and a null return marks failure. The class holds no fields, so methods share only the
 * database and call one another for per-row details and roll-ups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Robot;
using CityServer.Lawer;
using System.Data;
using TelnoDex;
using CityWorkFlow.Module;

namespace LanreTra
{
    /// <summary>
    /// Has no instance state; helpers such as EquipmentMaintenance are created inside the methods
    /// that need them, one per call.
    /// </summary>
    public class ProjectManageOper
    {
        /// <summary>
        /// Lists rows of 工程管理项目表 limited to the caller's department and to optional type, keyword
        /// and report-date filters. It returns one page when the paging arguments are complete and
        /// every filtered row otherwise. totalNum always counts the whole filtered set, so a caller
        /// can work out the page count from it. Returns null with statusCode "1004" when the data
        /// query gives no table or leaves text in errMsg.
        /// </summary>
        public List<ReplyFormModel> GetReplyFormWithPaging(int pageSize, int pageNum, string sortFields, string direction, string userID, string projectType, string projectInfo, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            // The out parameters are set before any work, so every return path leaves them
            // assigned, as C# requires.
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            // Models are added in row order; the list stays empty, not null, when the query
            // matches nothing.
            List<ReplyFormModel> logList = new List<ReplyFormModel>();
            // The user ID string goes through DBTool.ToInt before the lookup; when the department
            // comes back blank the department filter is skipped and rows of every department are
            // listed.
            string department = WorkFlowSupport.GetDepartmentByUserID3(DBTool.ToInt(userID));
            // The base text ends with 'where 1=1' so each optional filter can be appended the same
            // way, as ' and ...', without tracking which condition comes first.
            string sql = @"select t1.*
                            from dbo.工程管理项目表 t1 
                            where 1=1 ";
            //已登录用户不为空
            if (!string.IsNullOrWhiteSpace(department))
            {
                // Substring match: the department name found anywhere inside 立项会签部门 qualifies, so
                // a field naming several departments matches each of them.
                sql += string.Format(" and t1.立项会签部门 like '%{0}%'", EscapeSql(department));
            }
            //项目批复号不为空
            if (!string.IsNullOrWhiteSpace(projectType))
            {
                // Exact match on one 项目类别; this list does not split the value on commas, unlike
                // GetProjectInfoWithPaging.
                sql += string.Format(" and t1.项目类别 = '{0}'", EscapeSql(projectType));
            }
            //关键信息不为空
            if (!string.IsNullOrWhiteSpace(projectInfo))
            {
                // The keyword is trimmed, escaped once, and the same value fills all three {0}
                // slots; a match in any one of the three columns is enough.
                sql += string.Format(" and (t1.项目名称 like '%{0}%' or t1.处理站点 like '%{0}%' or t1.工程概况 like '%{0}%')", EscapeSql(projectInfo.Trim()));
            }
            //时间范围不为空
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                // The range applies only when both bounds are non-blank; a single bound is ignored
                // entirely.
                DateTime from = DateTime.Now, to = DateTime.Now;
                // DateTime.TryParse always overwrites its out value, so an unparsable bound
                // becomes DateTime.MinValue, not the DateTime.Now it started with.
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                // Adding one day turns the inclusive date the user picked into an exclusive upper
                // bound: a dateTo of day D becomes midnight of D+1, and the '<' test keeps every
                // report made during D.
                to = to.AddDays(1);
                // Bounds are written with DateTime.ToString(), so the text sent to the database
                // follows the current thread culture's default date-time pattern.
                sql += string.Format(" and t1.上报时间 >= '{0}' and t1.上报时间 < '{1}' ", from.ToString(), to.ToString());
            }
            // Counts the filtered rows before paging, so totalNum is the size of the whole result,
            // not of the page. errMsg is passed by reference here and again to ExecuteDataTable,
            // and the failure test after the data query reads whatever that one variable then
            // holds.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //需要分页
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                // Paging needs a positive page size, a positive page number and a non-blank sort
                // list; missing any one returns all filtered rows. Worked example: pageSize 20 and
                // pageNum 3 give fromRow 20*2+1 = 41 and toRow 20*3+1 = 61.
                int fromRow = pageSize * (pageNum - 1) + 1;
                int toRow = (pageSize * pageNum) + 1;
                // GetPagedQuerySql2 rewrites the filtered text into a paged query; only the exact
                // lowercase "desc" asks for descending order, so "DESC" or any other value sorts
                // ascending.
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, fromRow, toRow, direction == "desc");
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            // A null table or any text left in errMsg counts as failure: the caller gets null
            // rather than an empty list, and the database message is replaced by a fixed one.
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            // Columns are read by name, so renaming a column in 工程管理项目表 breaks this mapping at run
            // time rather than at compile time.
            foreach (DataRow row in table.Rows)
            {
                ReplyFormModel model = new ReplyFormModel();
                model.ID = DBTool.ToString(row["ID"]);
                model.ProjectType = DBTool.ToString(row["项目类别"]);
                model.ProjectName = DBTool.ToString(row["项目名称"]);
                // The planned dates are shown as yyyy-MM-dd, while 上报时间 below uses
                // DBTool.ToDateString's default pattern, so the two kinds of date can differ in
                // format.
                model.PlanBeginDate = DBTool.ToDateString(row["计划开始实施时间"], "yyyy-MM-dd");
                model.PlanEndDate = DBTool.ToDateString(row["计划结束实施时间"], "yyyy-MM-dd");
                model.ConstructDepart = DBTool.ToString(row["处理站点"]);
                model.ApprovalSignDepart = DBTool.ToString(row["立项会签部门"]);
                model.ApprovalFile = DBTool.ToString(row["项目实施计划批复单"]);
                model.CompletionSignDepart = DBTool.ToString(row["竣工会签部门"]);
                model.CompletionFile = DBTool.ToString(row["竣工批复意见"]);
                model.ReportTime = DBTool.ToDateString(row["上报时间"]);
                model.ProjectDesc = DBTool.ToString(row["工程概况"]);
                logList.Add(model);
            }
            // Success is reported as "0000" with an empty message no matter what the earlier calls
            // left in the pair.
            statusCode = "0000"; errMsg = "";
            return logList;
        }
        /// <summary>
        /// Same filter, count, page and map sequence as GetReplyFormWithPaging but over 工程管理计划表,
        /// with no department or user restriction and with the date range applied to 计划制定时间 instead
        /// of 上报时间.
        /// </summary>
        public List<ProjectPlanModel> GetProjectPlanWithPaging(int pageSize, int pageNum, string sortFields, string direction, string projectType, string projectInfo, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            List<ProjectPlanModel> logList = new List<ProjectPlanModel>();
            string sql = @"select t1.*
                            from dbo.工程管理计划表 t1 
                            where 1=1 ";
            //项目批复号不为空
            if (!string.IsNullOrWhiteSpace(projectType))
            {
                // Exact match on a single 项目类别; several types cannot be combined in this list.
                sql += string.Format(" and t1.项目类别 = '{0}'", EscapeSql(projectType));
            }
            //关键信息不为空
            if (!string.IsNullOrWhiteSpace(projectInfo))
            {
                // The keyword searches only 项目名称 and 工程概况; this table is not searched by station.
                sql += string.Format(" and (t1.项目名称 like '%{0}%' or t1.工程概况 like '%{0}%')", EscapeSql(projectInfo.Trim()));
            }
            //时间范围不为空
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                // The range limits when the plan was made, with the same exclusive next-midnight
                // upper bound as the other lists.
                sql += string.Format(" and t1.计划制定时间 >= '{0}' and t1.计划制定时间 < '{1}' ", from.ToString(), to.ToString());
            }
            // totalNum counts every filtered plan, independent of the page requested.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //需要分页
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int fromRow = pageSize * (pageNum - 1) + 1;
                int toRow = (pageSize * pageNum) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, fromRow, toRow, direction == "desc");
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                // Only the message text differs between list methods; statusCode "1004" is shared,
                // so a caller cannot tell which list failed from the code alone.
                errMsg = "EX1004:获取工程计划信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                ProjectPlanModel model = new ProjectPlanModel();
                model.ID = DBTool.ToString(row["ID"]);
                model.ProjectType = DBTool.ToString(row["项目类别"]);
                model.ProjectName = DBTool.ToString(row["项目名称"]);
                // 计划资金 is copied as text, so any arithmetic on the fund is left to the caller.
                model.PlanFund = DBTool.ToString(row["计划资金"]);
                model.PlanBeginDate = DBTool.ToDateString(row["计划开始实施时间"], "yyyy-MM-dd");
                model.PlanEndDate = DBTool.ToDateString(row["计划结束实施时间"], "yyyy-MM-dd");
                model.ProjectDesc = DBTool.ToString(row["工程概况"]);
                model.PlanArea = DBTool.ToString(row["计划区域"]);
                // 计划制定时间 keeps DBTool's default date format, unlike the yyyy-MM-dd planned dates
                // above.
                model.PlanMakeTime = DBTool.ToDateString(row["计划制定时间"]);
                model.PlanMaker = DBTool.ToString(row["计划制定人"]);
                // 是否发起 is copied as stored text, not turned into a boolean.
                model.IsStart = DBTool.ToString(row["是否发起"]);
                logList.Add(model);
            }
            statusCode = "0000"; errMsg = "";
            return logList;
        }
        /// <summary>
        /// Lists project rows visible to a user: with userId given, only rows whose 处理站点 is one of
        /// the stations returned by WorkFlowManageOper.GetStation(...).getMe qualify. projectType
        /// may name several types separated by commas, isBig is compared exactly, and the keyword
        /// also searches the case number. Counting, paging and failure handling follow the shared
        /// pattern.
        /// </summary>
        public List<ProjectInfoModel> GetProjectInfoWithPaging(int pageSize, int pageNum, string sortFields, string direction, string userId, string projectType, string isBig, string projectInfo, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            List<ProjectInfoModel> logList = new List<ProjectInfoModel>();
            // No join here, so each project row appears once and totalNum equals the number of
            // matching projects.
            string sql = @"select * from dbo.工程管理项目表 t1 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(userId))
            {
                // Each station name is escaped, wrapped in quotes and joined with commas; stations
                // A and B produce the clause "in ( 'A','B' )".
                var stationList = WorkFlowManageOper.GetStation(userId, "", "").getMe;
                sql += string.Format(" and t1.处理站点 in ( {0} ) ", String.Join(",", stationList.Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(projectType))
            {
                // Split on commas without trimming: "技改,大修理" yields two exact values, while "技改,
                // 大修理" keeps a leading space on the second and only matches a type stored with
                // that space.
                var typeList = projectType.Split(',');
                sql += string.Format(" and t1.项目类别 in ( {0} ) ", String.Join(",", typeList.Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(isBig))
            {
                // Compared as text, so the caller passes the same value that is stored in 是否重大项目.
                sql += string.Format(" and t1.是否重大项目 = '{0}'", EscapeSql(isBig));
            }
            if (!string.IsNullOrWhiteSpace(projectInfo))
            {
                // The case number 工单编号 is searched as well, so a caller can find a project by part
                // of its case number.
                sql += string.Format(" and (t1.工单编号 like '%{0}%' or t1.项目名称 like '%{0}%' or t1.工程概况 like '%{0}%' or t1.处理站点 like '%{0}%')", EscapeSql(projectInfo.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                sql += string.Format(" and t1.上报时间 >= '{0}' and t1.上报时间 < '{1}' ", from.ToString(), to.ToString());
            }
            // Counted after all filters, including the station list, so totalNum is limited to the
            // user's stations too.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //需要分页
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int fromRow = pageSize * (pageNum - 1) + 1;
                int toRow = (pageSize * pageNum) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, fromRow, toRow, direction == "desc");
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                ProjectInfoModel model = new ProjectInfoModel();
                model.ID = DBTool.ToString(row["ID"]);
                model.CaseNo = DBTool.ToString(row["工单编号"]);
                model.ProjectType = DBTool.ToString(row["项目类别"]);
                model.ProjectName = DBTool.ToString(row["项目名称"]);
                model.PlanFund = DBTool.ToString(row["计划资金"]);
                model.FundSource = DBTool.ToString(row["资金来源"]);
                model.PlanBeginDate = DBTool.ToDateString(row["计划开始实施时间"], "yyyy-MM-dd");
                model.PlanEndDate = DBTool.ToDateString(row["计划结束实施时间"], "yyyy-MM-dd");
                model.DealStation = DBTool.ToString(row["处理站点"]);
                model.ProjectDesc = DBTool.ToString(row["工程概况"]);
                model.Reporter = DBTool.ToString(row["上报人名称"]);
                // ReportTime uses DBTool's default date pattern here, whereas
                // GetProjectForFlexWithPaging formats the same column as yyyy-MM-dd.
                model.ReportTime = DBTool.ToDateString(row["上报时间"]);
                model.PlanArea = DBTool.ToString(row["计划区域"]);
                // 是否重大项目 is passed through as stored text, matching the isBig filter value above.
                model.IsBigProject = DBTool.ToString(row["是否重大项目"]);
                model.ProjectContractNo = DBTool.ToString(row["工程合同编号"]);
                model.ProjectReplyNo = DBTool.ToString(row["项目批复号"]);
                logList.Add(model);
            }
            statusCode = "0000"; errMsg = "";
            return logList;
        }
        /// <summary>
        /// Variant of GetProjectInfoWithPaging that joins each project to its current activity in
        /// FLOWDOINGCASE and keeps only projects standing at one of six listed activities; the
        /// activity name is returned in ActiveName. Filters, counting and paging are otherwise the
        /// same.
        /// </summary>
        public List<ProjectInfoModel> GetProjectInfoForLogWithPaging(int pageSize, int pageNum, string sortFields, string direction, string userId, string projectType, string isBig, string projectInfo, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            List<ProjectInfoModel> logList = new List<ProjectInfoModel>();
            // The join matches 工单编号 to 案件编号; a project with several matching FLOWDOINGCASE rows
            // appears once per row, and each copy is counted in totalNum.
            string sql = @"select t1.*,t2.活动名称 from dbo.工程管理项目表 t1
                              left join dbo.FLOWDOINGCASE t2 on t1.工单编号 = t2.案件编号
                              where 1=1 ";
            // This test reads a column of the joined table, so projects with no FLOWDOINGCASE row
            // have a null 活动名称 and drop out, which makes the left join act like an inner join
            // here. The column is unqualified, so adding a 活动名称 column to 工程管理项目表 would make it
            // ambiguous.
            sql += @" and 活动名称 in ('会签通知','施工图上报','工程预算','签订合同','确定班组','施工建设')";
            if (!string.IsNullOrWhiteSpace(userId))
            {
                var stationList = WorkFlowManageOper.GetStation(userId, "", "").getMe;
                // Station filter identical to GetProjectInfoWithPaging; the alias t1 keeps it
                // pointed at the project table despite the join.
                sql += string.Format(" and t1.处理站点 in ( {0} ) ", String.Join(",", stationList.Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(projectType))
            {
                var typeList = projectType.Split(',');
                sql += string.Format(" and t1.项目类别 in ( {0} ) ", String.Join(",", typeList.Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(isBig))
            {
                sql += string.Format(" and t1.是否重大项目 = '{0}'", EscapeSql(isBig));
            }
            if (!string.IsNullOrWhiteSpace(projectInfo))
            {
                sql += string.Format(" and (t1.工单编号 like '%{0}%' or t1.项目名称 like '%{0}%' or t1.工程概况 like '%{0}%' or t1.处理站点 like '%{0}%')", EscapeSql(projectInfo.Trim()));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                sql += string.Format(" and t1.上报时间 >= '{0}' and t1.上报时间 < '{1}' ", from.ToString(), to.ToString());
            }
            // The count runs on the joined text, so duplicated projects from several activity rows
            // are counted more than once.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //需要分页
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int fromRow = pageSize * (pageNum - 1) + 1;
                int toRow = (pageSize * pageNum) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, fromRow, toRow, direction == "desc");
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                ProjectInfoModel model = new ProjectInfoModel();
                model.ID = DBTool.ToString(row["ID"]);
                // ActiveName is never empty in this list, because the activity filter above only
                // admits listed values.
                model.ActiveName = DBTool.ToString(row["活动名称"]);
                model.CaseNo = DBTool.ToString(row["工单编号"]);
                model.ProjectType = DBTool.ToString(row["项目类别"]);
                model.ProjectName = DBTool.ToString(row["项目名称"]);
                model.PlanFund = DBTool.ToString(row["计划资金"]);
                model.FundSource = DBTool.ToString(row["资金来源"]);
                model.PlanBeginDate = DBTool.ToDateString(row["计划开始实施时间"], "yyyy-MM-dd");
                model.PlanEndDate = DBTool.ToDateString(row["计划结束实施时间"], "yyyy-MM-dd");
                model.DealStation = DBTool.ToString(row["处理站点"]);
                model.ProjectDesc = DBTool.ToString(row["工程概况"]);
                model.Reporter = DBTool.ToString(row["上报人名称"]);
                model.ReportTime = DBTool.ToDateString(row["上报时间"]);
                model.PlanArea = DBTool.ToString(row["计划区域"]);
                model.IsBigProject = DBTool.ToString(row["是否重大项目"]);
                model.ProjectContractNo = DBTool.ToString(row["工程合同编号"]);
                model.ProjectReplyNo = DBTool.ToString(row["项目批复号"]);
                logList.Add(model);
            }
            statusCode = "0000"; errMsg = "";
            return logList;
        }
        /// <summary>
        /// Lists progress-payment records from 工程管理进度款信息表 for an optional case number, payment type
        /// and keyword over paying unit and entry clerk. There is no date filter, and a blank
        /// caseNo lists payments of every case.
        /// </summary>
        public List<PaymentModel> GetPaymentInfoWithPaging(int pageSize, int pageNum, string sortFields, string direction, string caseNo, string payType, string payInfo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            List<PaymentModel> logList = new List<PaymentModel>();
            string sql = @"select * from dbo.工程管理进度款信息表 t1 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                // Exact match, so a partial case number returns nothing here; only the keyword
                // below matches partially.
                sql += string.Format(" and t1.工单编号 = '{0}'", EscapeSql(caseNo));
            }
            if (!string.IsNullOrWhiteSpace(payType))
            {
                sql += string.Format(" and t1.支付类型 = '{0}'", EscapeSql(payType));
            }
            if (!string.IsNullOrWhiteSpace(payInfo))
            {
                // The keyword searches 支付单位 and 录入人 only, not the remark or amount.
                sql += string.Format(" and (t1.支付单位 like '%{0}%' or t1.录入人 like '%{0}%')", EscapeSql(payInfo.Trim()));
            }
            // totalNum counts all filtered payments, whatever page is requested.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //需要分页
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int fromRow = pageSize * (pageNum - 1) + 1;
                int toRow = (pageSize * pageNum) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, fromRow, toRow, direction == "desc");
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                PaymentModel model = new PaymentModel();
                model.ID = DBTool.ToString(row["ID"]);
                model.CaseNO = DBTool.ToString(row["工单编号"]);
                model.PayType = DBTool.ToString(row["支付类型"]);
                // 支付金额 is copied as text; only the pay date below is reformatted, to yyyy-MM-dd.
                model.PayMoney = DBTool.ToString(row["支付金额"]);
                model.PayDate = DBTool.ToDateString(row["支付日期"], "yyyy-MM-dd");
                model.PayDepartment = DBTool.ToString(row["支付单位"]);
                model.RecordMan = DBTool.ToString(row["录入人"]);
                model.Remark = DBTool.ToString(row["备注"]);
                // 相关附件 is passed through raw; the file list format is whatever the table stores.
                model.Files = DBTool.ToString(row["相关附件"]);
                logList.Add(model);
            }
            statusCode = "0000"; errMsg = "";
            return logList;
        }
        /// <summary>
        /// Lists equipment-purchase spending rows from 工程管理设备采购进度表, filtered only by exact case
        /// number; a blank caseNo returns purchases of every case. GetDevicePaymentProgress sums
        /// the 支出金额 of the same rows.
        /// </summary>
        public List<DevicePaymentModel> GetDevicePaymentInfoWithPaging(int pageSize, int pageNum, string sortFields, string direction, string caseNo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            List<DevicePaymentModel> logList = new List<DevicePaymentModel>();
            string sql = @"select * from dbo.工程管理设备采购进度表 t1 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                sql += string.Format(" and t1.工单编号 = '{0}'", EscapeSql(caseNo));
            }
            // totalNum counts purchase rows for the case, or for all cases when no case is given.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //需要分页
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int fromRow = pageSize * (pageNum - 1) + 1;
                int toRow = (pageSize * pageNum) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, fromRow, toRow, direction == "desc");
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                DevicePaymentModel model = new DevicePaymentModel();
                model.ID = DBTool.ToString(row["ID"]);
                model.CaseNo = DBTool.ToString(row["工单编号"]);
                model.Name = DBTool.ToString(row["名称"]);
                model.Remark = DBTool.ToString(row["支出说明"]);
                model.PayMoney = DBTool.ToString(row["支出金额"]);
                // The purchase date 采购日期 is exposed as PayDate in yyyy-MM-dd form.
                model.PayDate = DBTool.ToDateString(row["采购日期"], "yyyy-MM-dd");
                model.RecordMan = DBTool.ToString(row["录入人"]);
                model.BillFile = DBTool.ToString(row["发票"]);
                model.ListFile = DBTool.ToString(row["采购清单"]);
                // 是否项目计划中 stays as stored text.
                model.InPlan = DBTool.ToString(row["是否项目计划中"]);
                logList.Add(model);
            }
            statusCode = "0000"; errMsg = "";
            return logList;
        }
        /// <summary>
        /// Reports equipment spending as a percentage of the project's planned fund, with two
        /// decimals. Two scalar queries run in turn: the project's 计划资金 and then SUM(支出金额) over
        /// that case's purchase rows. Worked example: a plan of 200000 and spending of 50000 give
        /// 50000 / 200000 * 100 = 25, returned as "25.00".
        /// </summary>
        public string GetDevicePaymentProgress(string caseNo)
        {
            string errMsg = "";
            // The case number is escaped and quoted; the same value is used for both lookups.
            string sql = string.Format("SELECT 计划资金 FROM dbo.工程管理项目表 where 工单编号 = '{0}'", EscapeSql(caseNo));
            double projectMoney = DBTool.ToFloat(DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg));
            sql = string.Format("select SUM(支出金额) as 进度金额 from dbo.工程管理设备采购进度表 where 工单编号 = '{0}'", EscapeSql(caseNo));
            // errMsg is collected from both scalar calls but never examined, so a failed query
            // only shows up through the value DBTool.ToFloat returns.
            double devicePayMoney = DBTool.ToFloat(DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg));
            string resultStr = "";
            // Returns an empty string, not "0.00", when either amount is zero, which also keeps
            // the division away from a zero plan. Spending above the plan is not capped: 300 spent
            // of 200 planned gives "150.00".
            if (projectMoney != 0 && devicePayMoney != 0)
            {
                resultStr = Convert.ToDouble(devicePayMoney / projectMoney * 100).ToString("0.00");
            }
            return resultStr;
        }
        /// <summary>
        /// Lists historical project-ledger rows from 工程管理项目情况表, filtered by exact 项目类型 and by a
        /// keyword over contract number, project name and construction unit; there is no date
        /// filter. This table uses 项目类型 where the project tables use 项目类别.
        /// </summary>
        public List<ProjectHistoryModel> GetProjectHistoryInfoWithPaging(int pageSize, int pageNum, string sortFields, string direction,string projectType, string projectInfo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            List<ProjectHistoryModel> logList = new List<ProjectHistoryModel>();
            string sql = @"select * from dbo.工程管理项目情况表 t1 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(projectType))
            {
                sql += string.Format(" and t1.项目类型 = '{0}'", EscapeSql(projectType));
            }
            if (!string.IsNullOrWhiteSpace(projectInfo))
            {
                // The trimmed keyword is matched as a substring in any of the three columns.
                sql += string.Format(" and (t1.合同编号 like '%{0}%' or t1.工程名称 like '%{0}%' or t1.建设单位 like '%{0}%')", EscapeSql(projectInfo.Trim()));
            }
            // totalNum counts the filtered ledger rows before paging.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //需要分页
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int fromRow = pageSize * (pageNum - 1) + 1;
                int toRow = (pageSize * pageNum) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, fromRow, toRow, direction == "desc");
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                ProjectHistoryModel model = new ProjectHistoryModel();
                model.ID = DBTool.ToString(row["ID"]);
                model.ProjectType = DBTool.ToString(row["项目类型"]);
                model.ContractNo = DBTool.ToString(row["合同编号"]);
                model.ProjectName = DBTool.ToString(row["工程名称"]);
                model.ConsDepartment = DBTool.ToString(row["建设单位"]);
                // The cost columns from 合同金额 to 决算金额 are copied as text with no numeric
                // conversion, so sums or comparisons are left to the caller.
                model.ContractCost = DBTool.ToString(row["合同金额"]);
                model.ReceiveCost = DBTool.ToString(row["预收款"]);
                model.LaborCost = DBTool.ToString(row["劳务支出"]);
                model.ProjectCost = DBTool.ToString(row["工程成本"]);
                model.AuditCost = DBTool.ToString(row["决算金额"]);
                // 工程状态 is passed through as stored text.
                model.ProjectState = DBTool.ToString(row["工程状态"]);
                model.ProjectDepartment = DBTool.ToString(row["项目部"]);
                model.Remark = DBTool.ToString(row["备注"]);
                logList.Add(model);
            }
            statusCode = "0000"; errMsg = "";
            return logList;
        }
        /// <summary>
        /// Lists daily site reports from 工程管理现场信息表 for one case, or for every case when caseNo is
        /// blank, optionally limited to a range of 当日日期. These are the same rows that the progress,
        /// photo and log helpers further down read.
        /// </summary>
        public List<ReportLogModel> GetReportLogInfoWithPaging(int pageSize, int pageNum, string sortFields, string direction, string caseNo, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            List<ReportLogModel> logList = new List<ReportLogModel>();
            string sql = @"select * from dbo.工程管理现场信息表 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                // No table alias is used in this query, so the column names stand alone.
                sql += string.Format(" and 工单编号 = '{0}'", EscapeSql(caseNo));
            }
            //时间范围不为空
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                // The report's own day 当日日期 is filtered, so a report dated on the last chosen day
                // is included by the next-midnight bound.
                sql += string.Format(" and 当日日期 >= '{0}' and 当日日期 < '{1}' ", from.ToString(), to.ToString());
            }
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //需要分页
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int fromRow = pageSize * (pageNum - 1) + 1;
                int toRow = (pageSize * pageNum) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, fromRow, toRow, direction == "desc");
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                ReportLogModel model = new ReportLogModel();
                model.ID = DBTool.ToString(row["ID"]);
                model.CaseNo = DBTool.ToString(row["工单编号"]);
                // The report day is shown as yyyy-MM-dd, dropping any time part.
                model.ReportDate = DBTool.ToDateString(row["当日日期"], "yyyy-MM-dd");
                model.Weather = DBTool.ToString(row["天气"]);
                model.ProjectFinishInfo = DBTool.ToString(row["工程完成情况"]);
                model.ToSolveProblem = DBTool.ToString(row["需要协调问题"]);
                // The photo columns (隐蔽工程, 覆土深度, 回填材料, 管道接点, 管沟深度) are copied raw; each may hold
                // several comma-separated entries, which GetProjectLastestLog and
                // GetPhotoNumByMonth split.
                model.CoveringDepth = DBTool.ToString(row["覆土深度"]);
                model.PipeJunction = DBTool.ToString(row["管道接点"]);
                model.TrenchDepth = DBTool.ToString(row["管沟深度"]);
                model.BackFillMaterial = DBTool.ToString(row["回填材料"]);
                model.HiddenProject = DBTool.ToString(row["隐蔽工程"]);
                model.Records = DBTool.ToString(row["录音说明"]);
                // 完成进度 stays text here; GetProjectConstructProgress turns the same column into
                // "未开工", "已完工" or a percentage.
                model.FinishProgress = DBTool.ToString(row["完成进度"]);
                model.ReportMan = DBTool.ToString(row["录入人"]);
                // 当前位置 is copied as stored text into XY, without parsing the coordinates.
                model.XY = DBTool.ToString(row["当前位置"]);
                logList.Add(model);
            }
            statusCode = "0000"; errMsg = "";
            return logList;
        }
        /// <summary>
        /// Lists minor works from 工程管理零星工程信息表 by a keyword over 项目名称 and 工程地点 and by a 施工日期 range.
        /// UpdateGISState flips the GIS完成情况 value these rows expose.
        /// </summary>
        public List<OddProjectModel> GetOddProjectInfoWithPaging(int pageSize, int pageNum, string sortFields, string direction, string projectInfo, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            List<OddProjectModel> logList = new List<OddProjectModel>();
            string sql = @"select * from dbo.工程管理零星工程信息表 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(projectInfo))
            {
                // Unlike the other keyword filters, this text is not trimmed first, so a trailing
                // space becomes part of the LIKE pattern.
                sql += string.Format(" and (项目名称 like '%{0}%' or 工程地点 like '%{0}%')", EscapeSql(projectInfo));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                // The range is applied to the construction date 施工日期, with the usual exclusive
                // next-midnight upper bound.
                sql += string.Format(" and 施工日期 >= '{0}' and 施工日期 < '{1}' ", from.ToString(), to.ToString());
            }
            // totalNum counts every filtered minor work before paging.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //需要分页
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int fromRow = pageSize * (pageNum - 1) + 1;
                int toRow = (pageSize * pageNum) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, fromRow, toRow, direction == "desc");
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                OddProjectModel model = new OddProjectModel();
                model.ID = DBTool.ToString(row["ID"]);
                model.ProjectType = DBTool.ToString(row["项目类型"]);
                model.ProjectName = DBTool.ToString(row["项目名称"]);
                model.ProjectAddr = DBTool.ToString(row["工程地点"]);
                model.ProjectState = DBTool.ToString(row["工程状态"]);
                model.ConstructArea = DBTool.ToString(row["施工区域"]);
                model.PredictFund = DBTool.ToString(row["预计工程金额"]);
                model.SettleFund = DBTool.ToString(row["结算工程金额"]);
                // GIS完成情况 carries the text that UpdateGISState switches between "已更新" and "未更新".
                model.GISState = DBTool.ToString(row["GIS完成情况"]);
                model.ConstructDate = DBTool.ToDateString(row["施工日期"], "yyyy-MM-dd");
                model.Remark = DBTool.ToString(row["备注"]);
                // 附件 is passed through as stored text.
                model.Files = DBTool.ToString(row["附件"]);
                logList.Add(model);
            }
            statusCode = "0000"; errMsg = "";
            return logList;
        }
        /// <summary>
        /// Flips the GIS flag of one row of 工程管理零星工程信息表: it reads the current value, then writes
        /// "未更新" if that was "已更新", and "已更新" for anything else, including an empty or missing
        /// value. Returns the affected row count, or 0 with statusCode "2001" when no row changed.
        /// </summary>
        public int UpdateGISState(string id, out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";
            // The id goes through DBTool.ToInt and is written unquoted, so only a number reaches
            // the SQL text.
            string sql = string.Format("SELECT GIS完成情况 from 工程管理零星工程信息表 where id = {0}", DBTool.ToInt(id));
            string state = DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg));
            // Anything other than exactly "已更新" counts as not yet updated, so the first call on a
            // blank row sets "已更新", and the next call sets it back to "未更新".
            if (state != "已更新")
            {
                sql = string.Format("update 工程管理零星工程信息表 set GIS完成情况 = '已更新' where id = {0}", DBTool.ToInt(id));
            }
            else
            {
                sql = string.Format("update 工程管理零星工程信息表 set GIS完成情况 = '未更新' where id = {0}", DBTool.ToInt(id));
            }
            // errMsg from the read above is not examined; success is judged only by the
            // affected-row count.
            int rows = DatabaseHelper.Instance.ExecuteNonQuery(sql);
            // A zero or negative count, such as an id that matched no row, is reported as 0 with
            // status "2001".
            if (rows < 1)
            {
                statusCode = "2001";
                errMsg = "EX2001：GIS完全情况更新失败";
                return 0;
            }
            return rows;
        }
        /// <summary>
        /// Lists progress notes for major projects from 工程管理重大工程进度表, for an optional case and an
        /// optional 录入时间 range.
        /// </summary>
        public List<ProgressInfoModel> GetProgressInfoWithPaging(int pageSize, int pageNum, string sortFields, string direction, string caseNo, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            List<ProgressInfoModel> logList = new List<ProgressInfoModel>();
            string sql = @"select * from dbo.工程管理重大工程进度表 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(caseNo))
            {
                // Exact case-number match; a blank caseNo lists notes of every case.
                sql += string.Format(" and 工单编号 = '{0}'", EscapeSql(caseNo));
            }
            //时间范围不为空
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                sql += string.Format(" and 录入时间 >= '{0}' and 录入时间 < '{1}' ", from.ToString(), to.ToString());
            }
            // totalNum counts every filtered note before paging.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //需要分页
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int fromRow = pageSize * (pageNum - 1) + 1;
                int toRow = (pageSize * pageNum) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, fromRow, toRow, direction == "desc");
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                ProgressInfoModel model = new ProgressInfoModel();
                model.ID = DBTool.ToString(row["ID"]);
                model.CaseNO = DBTool.ToString(row["工单编号"]);
                model.ProgressInfo = DBTool.ToString(row["工程进度情况"]);
                model.Files = DBTool.ToString(row["附件"]);
                model.Reporter = DBTool.ToString(row["录入人"]);
                // 录入时间 is both the filtered column and the shown report time, formatted yyyy-MM-dd
                // so the time of day is dropped.
                model.ReportTime = DBTool.ToDateString(row["录入时间"], "yyyy-MM-dd");
                logList.Add(model);
            }
            statusCode = "0000"; errMsg = "";
            return logList;
        }
        /// <summary>
        /// Builds a project overview with each project's workflow position and event configuration,
        /// in two query layers. The inner query joins projects to their current activity and
        /// handler in FLOWDOINGCASE and to their flow status in 工单流程状态表; the outer query joins
        /// every row to 工单事件配置表 by 事件名称 for business settings. Counting, paging and failure
        /// handling follow the shared pattern, but the status pair is set only at the two exits.
        /// </summary>
        public List<ProjectOverviewModel> GetProjectOverviewWithPaging(int pageSize, int pageNum, string sortFields, string direction, string userId, string projectType, string projectInfo, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            // Both joins are left joins, so a project with no active step or no status row still
            // appears, with null 活动名称, 承办人, 流程名称 or 是否结束.
            string sql = @"select t1.*,t2.活动名称,t2.承办人,t3.流程名称,t3.是否结束 from dbo.工程管理项目表 t1
                            left join dbo.FLOWDOINGCASE t2 on t1.工单编号 = t2.案件编号
                            left join dbo.工单流程状态表 t3 on t1.工单编号 = t3.工单编号 where 1=1 ";
            //有权限处理的站点
            if (!string.IsNullOrWhiteSpace(userId))
            {
                var stationList = WorkFlowManageOper.GetStation(userId, "", "").getMe;
                // Station names are escaped and quoted as in the other station filters; the column
                // is written without an alias.
                sql += string.Format(" and 处理站点 in ({0}) ", String.Join(",", stationList.Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            if (!string.IsNullOrWhiteSpace(projectType))
            {
                // Exact match on a single project type here, with no comma splitting.
                sql += string.Format(" and t1.项目类别 = '{0}'", EscapeSql(projectType));
            }
            //关键信息不为空
            if (!string.IsNullOrWhiteSpace(projectInfo))
            {
                // The keyword also matches the approval number 项目批复号 and is not trimmed.
                sql += string.Format(" and (t1.项目名称 like '%{0}%' or t1.工程概况 like '%{0}%' or t1.项目批复号 like '%{0}%')", EscapeSql(projectInfo));
            }
            // This block tests IsNullOrEmpty rather than IsNullOrWhiteSpace, so whitespace-only
            // bounds still enter it.
            if (!String.IsNullOrEmpty(dateFrom) && !String.IsNullOrEmpty(dateTo))
            {
                DateTime from = new DateTime(), to = new DateTime();
                // Bounds start at default(DateTime) and TryParse overwrites them, so an unparsable
                // bound becomes DateTime.MinValue.
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                // The range here is open at the start and closed at the end, the reverse of the
                // other lists: an application at exactly midnight of dateFrom is left out, while
                // one at midnight after dateTo is kept.
                sql += string.Format(" and t1.立项申请时间 > '{0}' and t1.立项申请时间 <= '{1}'", from.ToString(), to.ToString());
            }
            // Defaults to two empty literal columns, so the outer select always offers 关联事件 and
            // 关联字段集 to read, whether or not the configuration table has them.
            var checkBizDefine = "'' as 关联事件,'' as 关联字段集";
            // ExistColumn assigns errMsg through its out parameter, and that same variable then
            // flows by reference into the count and data calls.
            if (DatabaseHelper.Instance.ExistColumn("工单事件配置表", "关联事件", out errMsg))
            {
                checkBizDefine = "工单事件配置表.关联事件,工单事件配置表.关联字段集";
            }
            // Wraps the filtered project query as T and inner-joins the configuration table on
            // 事件名称, so projects whose event name has no configuration row drop out of both the
            // list and totalNum. {0} receives the 关联 columns chosen above and {1} the inner query.
            sql = string.Format(@"select T .*
                ,工单事件配置表.业务编码 
                ,工单事件配置表.业务类型 
                ,工单事件配置表.事件主表 
                ,工单事件配置表.字段集 
                ,工单事件配置表.摘要字段 
                ,工单事件配置表.是否发起 
                ,工单事件配置表.是否上报,{0} 
                from ({1}) T
                join 工单事件配置表 on T.事件名称=工单事件配置表.事件名称
                where 1=1", checkBizDefine, sql);
            // Counted after wrapping, so totalNum reflects the join with the configuration table,
            // not the raw project count.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //需要分页
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int fromRow = pageSize * (pageNum - 1) + 1;
                int toRow = (pageSize * pageNum) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, fromRow, toRow, direction == "desc");
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程总览记录列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            var list = new List<ProjectOverviewModel>();
            foreach (DataRow row in table.Rows)
            {
                ProjectOverviewModel model = new ProjectOverviewModel();
                // ID is converted to int here, while the other list models keep ID as text.
                model.ID = DBTool.ToInt(row["ID"]);
                model.EventCode = DBTool.ToString(row["事件编号"]);
                model.FlowName = DBTool.ToString(row["流程名称"]);
                model.CaseNo = DBTool.ToString(row["工单编号"]);

                model.ProjectType = DBTool.ToString(row["项目类别"]);
                model.ActiveName = DBTool.ToString(row["活动名称"]);
                // ProjectState is the raw 是否结束 value from the status table, with no translation
                // into words.
                model.ProjectState = DBTool.ToString(row["是否结束"]);
                model.UndertakeMan = DBTool.ToString(row["承办人"]);
                model.ApprovalTime = DBTool.ToDateString(row["立项申请时间"], "yyyy-MM-dd");
                model.ReportDepart = DBTool.ToString(row["上报人部门"]);
                model.PlanFund = DBTool.ToString(row["计划资金"]);
                model.ProjectName = DBTool.ToString(row["项目名称"]);
                model.Reporter = DBTool.ToString(row["上报人名称"]);
                model.Desc = DBTool.ToString(row["工程概况"]);

                // These configuration columns come from the inner join, so each row has them;
                // row[...].ToString() turns a DBNull into an empty string.
                model.BizCode = row["业务编码"].ToString();
                model.EventName = DBTool.ToString(row["事件名称"]);
                model.EventState = DBTool.ToString(row["事件状态"]);
                model.BusinessType = row["业务类型"].ToString();
                model.EventMainTable = row["事件主表"].ToString();
                model.FieldGroup = row["字段集"].ToString();
                model.SummaryField = row["摘要字段"].ToString();
                model.IsCreate = row["是否发起"].ToString();
                model.IsReport = row["是否上报"].ToString();
                // Read through DBTool.ToString so the empty literal columns and the real ones are
                // handled alike.
                model.RelateEvents = DBTool.ToString(row["关联事件"]);
                model.RelateFields = DBTool.ToString(row["关联字段集"]);
                list.Add(model);
            }
            statusCode = "0000"; errMsg = "";
            return list;
        }
        /// <summary>
        /// Returns the 完成进度 of the newest site report for a case, where newest means highest ID
        /// rather than latest 当日日期. The subquery picks max(ID) among that case's rows and the outer
        /// select reads its progress; with no rows nothing matches. GetProjectConstructProgress
        /// orders by 当日日期 and then ID instead, so the two can disagree when reports are entered out
        /// of date order.
        /// </summary>
        public string GetProgressByCaseNO(string caseno, out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";
            string sql = string.Format(@"select 完成进度 from 工程管理现场信息表
                                        where ID = (select max(ID) from 工程管理现场信息表 where 工单编号 = '{0}')", EscapeSql(caseno));
            // The errMsg set by ExecuteScalar is returned to the caller as is, while statusCode
            // stays "0000".
            return DBTool.ToString(DatabaseHelper.Instance.ExecuteScalar(sql, ref errMsg));
        }
        /// <summary>
        /// Reports, for each shift-patrol (班巡) point of one factory, whether it was checked in the
        /// date range and whether the newest feedback flagged a problem. Points come from the
        /// ledger join; per point the completed tasks (是否反馈 = 1) in [dateFrom, dateTo + 1 day) are
        /// queried, and the newest one's feedback detail is fetched from EquipmentMaintenance and
        /// scanned. Each point ends as 未检 with State "-", or 已检 with "正常" or "异常".
        /// </summary>
        public List<FeedbackModel> GetFeedbackResultList(string factoryName,string dateFrom,string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";errMsg = "";
            // Both bounds are required here, unlike the list methods, where a missing range simply
            // means no date filter.
            if (string.IsNullOrWhiteSpace(dateFrom) || string.IsNullOrWhiteSpace(dateTo))
            {
                statusCode = "2001";
                errMsg = "EX2001：班组巡查时间范围不确定，无法查询巡检点状态信息";
                return null;
            }
            List<FeedbackModel> result = new List<FeedbackModel>();
            //首先获取水厂巡检点信息
            string sql = string.Format(@"select t2.名称 水厂名称,t1.* from dbo.舟山三巡点台账表 t1 
                            left join dbo.舟山三巡场站台账表 t2 on t1.PID = t2.ID
                            where t2.名称 = '{0}' and t1.巡检类型 = '班巡' order by t1.种类", EscapeSql(factoryName));
            // This lookup uses the overload without errMsg, so a failed query and a factory with
            // no points give the same message.
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (table == null || table.Rows.Count < 1)
            {
                statusCode = "2001";
                errMsg = "EX2001：该水厂未配置对应的巡检点，请联系系统管理员";
                return null;
            }
            // Any exception inside the loop throws away the points already processed and returns
            // null with statusCode "2001".
            try
            {
                // The body reassigns table to each task query, but foreach evaluated table.Rows
                // once at the start, so the loop still walks the original point rows.
                foreach (DataRow row in table.Rows)
                {
                    FeedbackModel model = new FeedbackModel();
                    model.FactoryName = DBTool.ToString(row["水厂名称"]);
                    model.Type = DBTool.ToString(row["种类"]);
                    model.Name = DBTool.ToString(row["名称"]);
                    //反馈状态:未检 已检(反馈成功)
                    DateTime from = DateTime.Now, to = DateTime.Now;
                    // The same bounds are parsed again for every point; an unparsable bound
                    // becomes DateTime.MinValue.
                    DateTime.TryParse(dateFrom, out from);
                    DateTime.TryParse(dateTo, out to);
                    to = to.AddDays(1);
                    // from and to are DateTime values that string.Format renders in the current
                    // culture, and 设备ID takes the point's ID through DBTool.ToInt; ordering by
                    // completion time descending puts the newest feedback in Rows[0].
                    sql = string.Format(@"select * from dbo.场站设备养护任务表 where 设备ID = {0} and 是否反馈 = 1 
                                    and 完成时间 >= '{1}' and 完成时间 < '{2}' order by 完成时间 desc", DBTool.ToInt(row["ID"]),from, to);
                    table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                    // No completed task, or a failed query, counts as unchecked; errMsg may keep
                    // that failure text into the next point's query.
                    if (table == null || table.Rows.Count < 1 || errMsg != "")
                    {
                        model.IsFeedback = "未检";
                        model.State = "-";
                        result.Add(model);
                        continue;
                    }
                    // Only the newest task is inspected; earlier tasks in the range do not affect
                    // State.
                    string taskCode = table.Rows[0]["任务编号"].ToString();
                    // The detail call also writes statusCode and errMsg, and the method returns
                    // without resetting them, so the caller sees the values from the last such
                    // call.
                    var task = new EquipmentMaintenance().GetStationTaskFeedBackDetail("1", "场站养护", null, null, model.Name, taskCode, out statusCode, out errMsg);
                    model.IsFeedback = "已检";model.State = "正常";
                    //是否有异常：string：无 ：异常
                    if (task.Count > 0)
                    {
                        // A point is 异常 when any value whose FieldName matches a field in the
                        // schema groups of the first returned task equals "异常" or "否"; values
                        // whose names appear in no group are ignored. The break leaves only the
                        // innermost loop, so scanning continues, but State never goes back to 正常.
                        foreach (var group in task[0].Groups)
                        {
                            foreach (var field in group.Schema)
                            {
                                foreach (var value in task[0].Values)
                                {
                                    if (value.FieldName == field.FieldName)
                                    {
                                        if (value.FieldValue == "异常" || value.FieldValue == "否")
                                        {
                                            model.State = "异常";
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    result.Add(model);
                }
            }
            catch (Exception)
            {
                statusCode = "2001";
                errMsg = "EX2001：巡检点反馈信息配置有问题，请联系系统管理员";
                return null;
            }
            return result;
        }
        /// <summary>
        /// Builds a dashboard row per factory from four other queries: today's shift-patrol
        /// feedback (GetFeedbackResultList), this week's plant-patrol feedback
        /// (GetFeedbackFactoryResultList with blank dates), and asset faults of the last 180 days
        /// in states 已处理 and 处理中 (GetDeviceFaultListWithoutPage). Each summary is stored as a
        /// comma-joined string of counts.
        /// </summary>
        public List<ThreePatrolTotal> GetThreePatrolTotalList(out string statusCode, out string errMsg)
        {
            List<ThreePatrolTotal> result = new List<ThreePatrolTotal>();
            statusCode = "0000";errMsg = "";
            // Every row of the station ledger is treated as a factory, and its 名称 is the key
            // passed to every helper.
            string sql = "select * from 舟山三巡场站台账表";
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (table == null || table.Rows.Count < 1)
            {
                statusCode = "4001";
                errMsg = "EX4001：未能查询到水厂，配置有误！";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                ThreePatrolTotal model = new ThreePatrolTotal();
                model.factory = row["名称"].ToString();
                var fa = model.factory;
                // Both bounds are today's date, so GetFeedbackResultList covers today from
                // midnight to the next midnight.
                List<FeedbackModel> result_1 = GetFeedbackResultList(fa, DateTime.Now.ToString("yyyy-MM-dd"), DateTime.Now.ToString("yyyy-MM-dd"), out statusCode, out errMsg);
                // Blank bounds make GetFeedbackFactoryResultList fall back to Monday through
                // Friday of the current week.
                List<FeedbackFactoryDayModel> result_2 = GetFeedbackFactoryResultList(model.factory, "", "", out statusCode, out errMsg);
                // The factory name serves as the department filter on 使用部门名称; the window runs from
                // 180 days back to the end of today.
                List<DeviceFault> list3 = GetDeviceFaultListWithoutPage(model.factory, "已处理", DateTime.Now.AddDays(-180).ToString("yyyy-MM-dd"), DateTime.Now.ToString("yyyy-MM-dd"), out statusCode, out errMsg);
                // Each helper call overwrites statusCode and errMsg, so on return the pair
                // reflects the last call made for the last factory.
                List<DeviceFault> list2 = GetDeviceFaultListWithoutPage(model.factory, "处理中", DateTime.Now.AddDays(-180).ToString("yyyy-MM-dd"), DateTime.Now.ToString("yyyy-MM-dd"), out statusCode, out errMsg);
                // wtcz is "processing,processed": 2 rows in 处理中 and 5 in 已处理 give "2,5".
                model.wtcz = list2.Count.ToString() + "," + list3.Count.ToString();

                int more_1 = 0, more_2 = 0, more_3 = 0;
                // A null helper result, for instance a factory without shift-patrol points, is
                // treated as an empty list, so its counts are all zero.
                foreach (FeedbackModel model2 in result_1 ?? new List<FeedbackModel>())
                {
                    if (model2.IsFeedback == "未检")
                    {
                        more_3++;
                    }
                    else if (model2.IsFeedback == "已检" && model2.State == "正常")
                    {
                        more_1++;
                    }
                    else if (model2.IsFeedback == "已检" && model2.State == "异常")
                    {
                        more_2++;
                    }
                }
                // bzxc is "normal,abnormal,unchecked": 4 checked-normal, 1 checked-abnormal and 2
                // unchecked points give "4,1,2".
                model.bzxc = more_1.ToString() + "," + more_2.ToString() + "," + more_3.ToString();

                int day_1 = 0, day_2 = 0, day_3 = 0;

                foreach (FeedbackFactoryDayModel model2 in result_2 ?? new List<FeedbackFactoryDayModel>())
                {
                    // Missed (未巡) and not-yet-due (待巡) entries are counted together in the third
                    // figure.
                    if (model2.IsFeedback == "未巡" || model2.IsFeedback == "待巡")
                    {
                        day_3++;
                    }
                    else if (model2.IsFeedback == "已检" && model2.State == "正常")
                    {
                        day_1++;
                    }
                    else if (model2.IsFeedback == "已检" && model2.State == "异常")
                    {
                        day_2++;
                    }
                }
                // cjxc follows the same order over one entry per plant point per weekday: one
                // point with 3 normal days, no abnormal and 2 missed or pending gives "3,0,2".
                model.cjxc = day_1.ToString() + "," + day_2.ToString() + "," + day_3.ToString();
                result.Add(model);
            }
            return result;
        }
        /// <summary>
        /// Reports, per shift-patrol point of a factory, the two shifts around the current time: a
        /// day shift from 07:00 to 16:00 and a night shift from 16:00 to 07:00 the next day. Which
        /// calendar days the windows fall on depends on the current hour. Each window gets the
        /// newest completed task and the same abnormal-value scan as GetFeedbackResultList, and the
        /// resulting FBResult entries go into model.Result.
        /// </summary>
        public List<FeedbackDayModel> GetFeedbackDayResultList(string factoryName, out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";
            List<FeedbackDayModel> result = new List<FeedbackDayModel>();
            //首先获取水厂巡检点信息
            string sql = string.Format(@"select t2.名称 水厂名称,t1.* from dbo.舟山三巡点台账表 t1 
                            left join dbo.舟山三巡场站台账表 t2 on t1.PID = t2.ID
                            where t2.名称 = '{0}' and t1.巡检类型 = '班巡' order by t1.种类", EscapeSql(factoryName));
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (table == null || table.Rows.Count < 1)
            {
                statusCode = "2001";
                errMsg = "EX2001：该水厂未配置对应的巡检点，请联系系统管理员";
                return null;
            }
            try
            {
                foreach (DataRow row in table.Rows)
                {
                    FeedbackDayModel model = new FeedbackDayModel();
                    model.FactoryName = DBTool.ToString(row["水厂名称"]);
                    // State on the point model is the ledger's own 状态 column; the per-shift
                    // outcome is kept in each FBResult.State.
                    model.State = DBTool.ToString(row["状态"]);
                    model.Type = DBTool.ToString(row["种类"]);
                    model.Name = DBTool.ToString(row["名称"]);
                    string fromDate = "";
                    // fromDate is yesterday, todayDate today and endDate tomorrow, all yyyy-MM-dd;
                    // the shift windows are built by appending a clock time to these strings.
                    fromDate = "" + DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
                    string endDate = "" + DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                    string todayDate = DateTime.Now.ToString("yyyy-MM-dd");
                    int nowHour = DateTime.Now.Hour;
                    // Between 07:00 and 15:59 the night shift that just ended (yesterday 16:00 to
                    // today 07:00) is complete and the day shift is running. At 10:00, for
                    // example, the night window is yesterday 16:00 to today 07:00 and the day
                    // window today 07:00 to 16:00.
                    if (nowHour >= 7 && nowHour < 16)
                    {
                        //夜班
                        FBResult rs_1 = new FBResult();
                        rs_1.JobType = "夜班";
                        rs_1.TimeFrom = fromDate + " 16:00:00";
                        rs_1.TimeTo = todayDate + " 07:00:00";
                        sql = string.Format(@"select * from dbo.场站设备养护任务表 where 设备ID = {0} and 是否反馈 = 1 
                                    and 完成时间 >= '{1}' and 完成时间 < '{2}' order by 完成时间 desc", DBTool.ToInt(row["ID"]), rs_1.TimeFrom,rs_1.TimeTo);
                        table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                        if (table == null || table.Rows.Count < 1 || errMsg != "")
                        {
                            // A finished night shift without feedback is 未检, a miss.
                            rs_1.IsFeedback = "未检";
                            rs_1.State = "-";
                        }
                        else
                        {
                            string taskCode = table.Rows[0]["任务编号"].ToString();
                            var task = new EquipmentMaintenance().GetStationTaskFeedBackDetail("1", "场站养护", null, null, model.Name, taskCode, out statusCode, out errMsg);
                            rs_1.IsFeedback = "已检";
                            rs_1.State = "正常";
                            //是否有异常：string：无 ：异常
                            if (task.Count > 0)
                            {
                                foreach (var group in task[0].Groups)
                                {
                                    foreach (var field in group.Schema)
                                    {
                                        foreach (var value in task[0].Values)
                                        {
                                            if (value.FieldName == field.FieldName)
                                            {
                                                if (value.FieldValue == "异常" || value.FieldValue == "否")
                                                {
                                                    rs_1.State = "异常";
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // In this branch the night shift is added before the day shift; the other
                        // branch adds them the other way round, so callers read JobType rather
                        // than position.
                        model.Result.Add(rs_1);

                        //白班
                        FBResult rs_2 = new FBResult();
                        rs_2.JobType = "白班";
                        rs_2.TimeFrom = todayDate + " 07:00:00";
                        rs_2.TimeTo = todayDate + " 16:00:00";
                        sql = string.Format(@"select * from dbo.场站设备养护任务表 where 设备ID = {0} and 是否反馈 = 1 
                                    and 完成时间 >= '{1}' and 完成时间 < '{2}' order by 完成时间 desc", DBTool.ToInt(row["ID"]), rs_2.TimeFrom, rs_2.TimeTo);
                        table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                        if (table == null || table.Rows.Count < 1 || errMsg != "")
                        {
                            // The running day shift without feedback is 待检, still pending.
                            rs_2.IsFeedback = "待检";
                            rs_2.State = "-";
                        }
                        else
                        {
                            string taskCode = table.Rows[0]["任务编号"].ToString();
                            var task = new EquipmentMaintenance().GetStationTaskFeedBackDetail("1", "场站养护", null, null, model.Name, taskCode, out statusCode, out errMsg);
                            rs_2.IsFeedback = "已检";
                            rs_2.State = "正常";
                            //是否有异常：string：无 ：异常
                            if (task.Count > 0)
                            {
                                foreach (var group in task[0].Groups)
                                {
                                    foreach (var field in group.Schema)
                                    {
                                        foreach (var value in task[0].Values)
                                        {
                                            if (value.FieldName == field.FieldName)
                                            {
                                                if (value.FieldValue == "异常" || value.FieldValue == "否")
                                                {
                                                    rs_2.State = "异常";
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        model.Result.Add(rs_2);
                    }
                    else
                    {
                        //白班
                        FBResult rs_2 = new FBResult();
                        rs_2.JobType = "白班";
                        // From 16:00 the day window is today's; before 07:00 it is yesterday's,
                        // since today's has not started. At 03:00, for example, the day window is
                        // yesterday 07:00 to 16:00.
                        if (nowHour >= 16 && nowHour < 24)
                        {
                            rs_2.TimeFrom = todayDate + " 07:00:00";
                            rs_2.TimeTo = todayDate + " 16:00:00";
                        }
                        else
                        {
                            rs_2.TimeFrom = fromDate + " 07:00:00";
                            rs_2.TimeTo = fromDate + " 16:00:00";
                        }
                        sql = string.Format(@"select * from dbo.场站设备养护任务表 where 设备ID = {0} and 是否反馈 = 1 
                                    and 完成时间 >= '{1}' and 完成时间 < '{2}' order by 完成时间 desc", DBTool.ToInt(row["ID"]), rs_2.TimeFrom, rs_2.TimeTo);
                        table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                        if (table == null || table.Rows.Count < 1 || errMsg != "")
                        {
                            // Missing day-shift feedback in this branch is marked 待检, unlike the
                            // finished night shift of the other branch.
                            rs_2.IsFeedback = "待检";
                            rs_2.State = "-";
                        }
                        else
                        {
                            string taskCode = table.Rows[0]["任务编号"].ToString();
                            var task = new EquipmentMaintenance().GetStationTaskFeedBackDetail("1", "场站养护", null, null, model.Name, taskCode, out statusCode, out errMsg);
                            rs_2.IsFeedback = "已检";
                            rs_2.State = "正常";
                            //是否有异常：string：无 ：异常
                            if (task.Count > 0)
                            {
                                foreach (var group in task[0].Groups)
                                {
                                    foreach (var field in group.Schema)
                                    {
                                        foreach (var value in task[0].Values)
                                        {
                                            if (value.FieldName == field.FieldName)
                                            {
                                                if (value.FieldValue == "异常" || value.FieldValue == "否")
                                                {
                                                    rs_2.State = "异常";
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        model.Result.Add(rs_2);

                        {
                            //夜班
                            FBResult rs_1 = new FBResult();
                            rs_1.JobType = "夜班";
                            rs_1.TimeFrom = fromDate + " 16:00:00";
                            rs_1.TimeTo = todayDate + " 07:00:00";
                            // From 16:00 the night window is the one now running, today 16:00 to
                            // tomorrow 07:00; before 07:00 it is the one running since yesterday
                            // 16:00. At 20:00, for example, the window is today 16:00 to tomorrow
                            // 07:00.
                            if (nowHour >= 16 && nowHour < 24)
                            {
                                rs_1.TimeFrom = todayDate + " 16:00:00";
                                rs_1.TimeTo = endDate + " 07:00:00";
                            }
                            else
                            {
                                rs_1.TimeFrom = fromDate + " 16:00:00";
                                rs_1.TimeTo = todayDate + " 07:00:00";
                            }
                            sql = string.Format(@"select * from dbo.场站设备养护任务表 where 设备ID = {0} and 是否反馈 = 1 
                                    and 完成时间 >= '{1}' and 完成时间 < '{2}' order by 完成时间 desc", DBTool.ToInt(row["ID"]), rs_1.TimeFrom, rs_1.TimeTo);
                            table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                            if (table == null || table.Rows.Count < 1 || errMsg != "")
                            {
                                // Missing feedback is 待检 for both shifts in this branch.
                                rs_1.IsFeedback = "待检";
                                rs_1.State = "-";
                            }
                            else
                            {
                                string taskCode = table.Rows[0]["任务编号"].ToString();
                                var task = new EquipmentMaintenance().GetStationTaskFeedBackDetail("1", "场站养护", null, null, model.Name, taskCode, out statusCode, out errMsg);
                                rs_1.IsFeedback = "已检";
                                rs_1.State = "正常";
                                //是否有异常：string：无 ：异常
                                if (task.Count > 0)
                                {
                                    foreach (var group in task[0].Groups)
                                    {
                                        foreach (var field in group.Schema)
                                        {
                                            foreach (var value in task[0].Values)
                                            {
                                                if (value.FieldName == field.FieldName)
                                                {
                                                    if (value.FieldValue == "异常" || value.FieldValue == "否")
                                                    {
                                                        rs_1.State = "异常";
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            model.Result.Add(rs_1);
                        }


                    }
                    // Each point model carries exactly two FBResult entries, one per shift.
                    result.Add(model);
                }
            }
            catch (Exception)
            {
                statusCode = "2001";
                errMsg = "EX2001：巡检点反馈信息配置有问题，请联系系统管理员";
                return null;
            }
            return result;
        }
        /// <summary>
        /// 获取指定水厂厂巡信息（默认为本周的信息）
        /// </summary>
        /// <param name="factoryName"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="statusCode"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public List<FeedbackFactoryDayModel> GetFeedbackFactoryDayResultList(string factoryName, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";
            List<FeedbackFactoryDayModel> result = new List<FeedbackFactoryDayModel>();
            //首先获取水厂巡检点信息
            string sql = string.Format(@"select t2.名称 水厂名称,t1.* from dbo.舟山三巡点台账表 t1 
                            left join dbo.舟山三巡场站台账表 t2 on t1.PID = t2.ID
                            where t2.名称 = '{0}' and t1.巡检类型 = '厂巡' order by t1.种类", EscapeSql(factoryName));
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (table == null || table.Rows.Count < 1)
            {
                statusCode = "2001";
                errMsg = "EX2001：该水厂未配置对应的巡检点，请联系系统管理员";
                return null;
            }
            try
            {
                // Entries are produced point by point and, within a point, day by day with morning
                // before evening.
                foreach (DataRow row in table.Rows)
                {
                    DateTime from = new DateTime(), to = new DateTime();
                    DateTime today = DateTime.Now;
                    if (string.IsNullOrWhiteSpace(dateFrom) || string.IsNullOrWhiteSpace(dateTo))
                    {//获取默认本周巡检情况
                        // DayOfWeek.ToString("d") gives the enum's number, Sunday 0 to Saturday 6;
                        // adding 6 and taking mod 7 counts days since Monday. Wednesday gives
                        // (3+6)%7 = 2, so from is two days back; Sunday gives 6, back to the
                        // previous Monday. from keeps the current time of day.
                        from = today.AddDays(-((Convert.ToInt32(today.DayOfWeek.ToString("d")) + 6) % 7)); //周一
                        // Four days after Monday is Friday, at the same clock time.
                        to = from.AddDays(4); //周五
                    }
                    else
                    {
                        from = Convert.ToDateTime(dateFrom);
                        to = Convert.ToDateTime(dateTo);
                    }
                    // The loop includes to; an explicit range of three days yields six entries per
                    // point.
                    for (DateTime day = from; day <= to; day = day.AddDays(1))
                    {
                        //早班
                        FeedbackFactoryDayModel model = new FeedbackFactoryDayModel();
                        model.JobType = "早巡";
                        model.Date = DBTool.ToDateString(day, "yyyy年MM月dd日");
                        model.FactoryName = DBTool.ToString(row["水厂名称"]);
                        model.Name = DBTool.ToString(row["名称"]);
                        // Slot bounds use only the date part of day, so the clock time carried by
                        // the default range does not shift them.
                        string fromTime = "" + DBTool.ToDateString(day, "yyyy-MM-dd") + " 00:00:00";
                        string endTime = "" + DBTool.ToDateString(day, "yyyy-MM-dd") + " 12:00:00";

                        sql = string.Format(@"select * from dbo.场站设备养护任务表 where 设备ID = {0} and 是否反馈 = 1 
                                    and 完成时间 >= '{1}' and 完成时间 < '{2}' order by 完成时间 desc"
                            , DBTool.ToInt(row["ID"]), fromTime, endTime);
                        table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                        if (table == null || table.Rows.Count < 1 || errMsg != "")
                        {//未巡检
                            // day > today compares full date-times. With the default range,
                            // today's own iteration equals today exactly and is 未巡, while later
                            // weekdays are 待巡; with explicit bounds at midnight, today's date is
                            // earlier than now and is also 未巡.
                            model.IsFeedback = day > today ? "待巡" : "未巡";
                            model.State = "-";
                        }
                        else
                        {
                            string taskCode = table.Rows[0]["任务编号"].ToString();
                            // Feedback detail is looked up by point name and the newest task code,
                            // with the same fixed arguments as the other patrol methods.
                            var task = new EquipmentMaintenance().GetStationTaskFeedBackDetail("1", "场站养护", null, null, model.Name, taskCode, out statusCode, out errMsg);
                            model.IsFeedback = "已检"; model.State = "正常";
                            //is have err
                            if (task.Count > 0)
                            {
                                foreach (var group in task[0].Groups)
                                {
                                    foreach (var field in group.Schema)
                                    {
                                        foreach (var value in task[0].Values)
                                        {
                                            if (value.FieldName == field.FieldName)
                                            {
                                                if (value.FieldValue == "异常" || value.FieldValue == "否")
                                                {
                                                    model.State = "异常";
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        result.Add(model);

                        //晚班
                        var model2 = new FeedbackFactoryDayModel();
                        model2.JobType = "晚巡";
                        model2.Date = DBTool.ToDateString(day, "yyyy年MM月dd日");
                        model2.FactoryName = DBTool.ToString(row["水厂名称"]);
                        model2.Name = DBTool.ToString(row["名称"]);
                        fromTime = "" + DBTool.ToDateString(day, "yyyy-MM-dd") + " 12:00:00";
                        // The evening slot ends at 23:59:59 with a strict '<', so a task completed
                        // during the last second of the day falls in neither slot.
                        endTime = "" + DBTool.ToDateString(day, "yyyy-MM-dd") + " 23:59:59";
                        sql = string.Format(@"select * from dbo.场站设备养护任务表 where 设备ID = {0} and 是否反馈 = 1 
                                    and 完成时间 >= '{1}' and 完成时间 < '{2}' order by 完成时间 desc"
                            , DBTool.ToInt(row["ID"]), fromTime, endTime);
                        table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                        if (table == null || table.Rows.Count < 1 || errMsg != "")
                        {
                            model2.IsFeedback = day > today ? "待巡" : "未巡";
                            model2.State = "-";
                        }
                        else
                        {
                            string taskCode = table.Rows[0]["任务编号"].ToString();
                            var task = new EquipmentMaintenance().GetStationTaskFeedBackDetail("1", "场站养护", null, null, model2.Name, taskCode, out statusCode, out errMsg);
                            model2.IsFeedback = "已检"; model2.State = "正常";
                            //是否有异常：string：无 ：异常
                            if (task.Count > 0)
                            {
                                foreach (var group in task[0].Groups)
                                {
                                    foreach (var field in group.Schema)
                                    {
                                        foreach (var value in task[0].Values)
                                        {
                                            if (value.FieldName == field.FieldName)
                                            {
                                                if (value.FieldValue == "异常" || value.FieldValue == "否")
                                                {
                                                    model2.State = "异常";
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        result.Add(model2);
                    }

                }

            }
            catch (Exception)
            {
                statusCode = "2001";
                errMsg = "EX2001：巡检点反馈信息配置有问题，请联系系统管理员";
                return null;
            }
            return result;
        }
        /// <summary>
        /// Same plant-patrol expansion as GetFeedbackFactoryDayResultList but with one whole-day
        /// slot per point per day, midnight to 23:59:59, and dates in yyyy-MM-dd.
        /// GetThreePatrolTotalList calls it with blank bounds to summarise the current
        /// Monday-to-Friday week.
        /// </summary>
        public List<FeedbackFactoryDayModel> GetFeedbackFactoryResultList(string factoryName, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";
            List<FeedbackFactoryDayModel> result = new List<FeedbackFactoryDayModel>();
            //首先获取水厂巡检点信息
            string sql = string.Format(@"select t2.名称 水厂名称,t1.* from dbo.舟山三巡点台账表 t1 
                            left join dbo.舟山三巡场站台账表 t2 on t1.PID = t2.ID
                            where t2.名称 = '{0}' and t1.巡检类型 = '厂巡' order by t1.种类", EscapeSql(factoryName));
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (table == null || table.Rows.Count < 1)
            {
                statusCode = "2001";
                errMsg = "EX2001：该水厂未配置对应的巡检点，请联系系统管理员";
                return null;
            }
            try
            {
                foreach (DataRow row in table.Rows)
                {
                    DateTime from = new DateTime(), to = new DateTime();
                    DateTime today = DateTime.Now;
                    if (string.IsNullOrWhiteSpace(dateFrom) || string.IsNullOrWhiteSpace(dateTo))
                    {//获取默认本周巡检情况
                        // Same Monday arithmetic as above: a Friday gives (5+6)%7 = 4, four days
                        // back.
                        from = today.AddDays(-((Convert.ToInt32(today.DayOfWeek.ToString("d")) + 6) % 7)); //周一
                        to = from.AddDays(4); //周五
                    }
                    else
                    {
                        from = Convert.ToDateTime(dateFrom);
                        to = Convert.ToDateTime(dateTo);
                    }
                    for (DateTime day = from; day <= to; day = day.AddDays(1))
                    {
                        FeedbackFactoryDayModel model = new FeedbackFactoryDayModel();
                        model.Date = DBTool.ToDateString(day, "yyyy-MM-dd");
                        model.FactoryName = DBTool.ToString(row["水厂名称"]);
                        model.Name = DBTool.ToString(row["名称"]);
                        // Appending an empty string leaves just the date, which the database reads
                        // as midnight of that day.
                        string fromTime = "" + DBTool.ToDateString(day, "yyyy-MM-dd") + "";
                        string endTime = "" + DBTool.ToDateString(day, "yyyy-MM-dd") + " 23:59:59";
                        sql = string.Format(@"select * from dbo.场站设备养护任务表 where 设备ID = {0} and 是否反馈 = 1 
                                    and 完成时间 >= '{1}' and 完成时间 < '{2}' order by 完成时间 desc"
                            , DBTool.ToInt(row["ID"]), fromTime, endTime);
                        table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                        if (table == null || table.Rows.Count < 1 || errMsg != "")
                        {//未巡检
                            // A future day without feedback is 待巡, a past or current one 未巡,
                            // compared with the current moment.
                            model.IsFeedback = day > today ? "待巡" : "未巡";
                            model.State = "-";
                            // Adds the unchecked entry and moves straight to the next day, so no
                            // detail lookup is made.
                            result.Add(model);
                            continue;
                        }
                        string taskCode = table.Rows[0]["任务编号"].ToString();
                        // Only days with a completed task reach this detail call.
                        var task = new EquipmentMaintenance().GetStationTaskFeedBackDetail("1", "场站养护", null, null, model.Name, taskCode, out statusCode, out errMsg);
                        model.IsFeedback = "已检"; model.State = "正常";
                        //is have err
                        if (task.Count > 0)
                        {
                            foreach (var group in task[0].Groups)
                            {
                                foreach (var field in group.Schema)
                                {
                                    foreach (var value in task[0].Values)
                                    {
                                        if (value.FieldName == field.FieldName)
                                        {
                                            if (value.FieldValue == "异常" || value.FieldValue == "否")
                                            {
                                                model.State = "异常";
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        result.Add(model);
                    }
                }
            }
            catch (Exception)
            {
                statusCode = "2001";
                errMsg = "EX2001：巡检点反馈信息配置有问题，请联系系统管理员";
                return null;
            }
            return result;
        }
        /// <summary>
        /// Builds a month calendar per shift-patrol point: for each day it adds a day-shift result
        /// (07:00 to 16:00) and a night-shift result (16:00 to 07:00 the next day), with State set
        /// to 未检, 待检, 正常 or 异常. Two task queries run per point per day, plus detail lookups for
        /// hits, so a point costs at least sixty queries in a thirty-day month.
        /// </summary>
        public List<FeedbackDayModel> GetFeedbackMonthResultList(string factoryName, string year, string month, out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";
            List<FeedbackDayModel> result = new List<FeedbackDayModel>();
            //首先获取水厂巡检点信息
            string sql = string.Format(@"select t2.名称 水厂名称,t1.* from dbo.舟山三巡点台账表 t1 
                            left join dbo.舟山三巡场站台账表 t2 on t1.PID = t2.ID
                            where t2.名称 = '{0}' and t1.巡检类型 = '班巡' order by t1.种类", EscapeSql(factoryName));
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (table == null || table.Rows.Count < 1)
            {
                statusCode = "2001";
                errMsg = "EX2001：该水厂未配置对应的巡检点，请联系系统管理员";
                return null;
            }
            try
            {
                foreach (DataRow row in table.Rows)
                {
                    FeedbackDayModel model = new FeedbackDayModel();
                    model.FactoryName = DBTool.ToString(row["水厂名称"]);
                    model.State = DBTool.ToString(row["状态"]);
                    model.Type = DBTool.ToString(row["种类"]);
                    model.Name = DBTool.ToString(row["名称"]);
                    // DaysInMonth throws for a month outside 1 to 12; this is inside the try, so
                    // the method then returns null with statusCode "2001".
                    int dayCount = DateTime.DaysInMonth(DBTool.ToInt(year), DBTool.ToInt(month));
                    // The month start is kept as text of the form year-month-1 and parsed again by
                    // Convert.ToDateTime for every day.
                    string dayFrom = year + "-" + month + "-1";
                    for (int i = 0; i < dayCount; i++)
                    {
                        DateTime day = Convert.ToDateTime(dayFrom).AddDays(i);
                        // Compared with today at midnight, so today counts as a past day and only
                        // later days take the else branch.
                        if (day <= Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd")))
                        {
                            //白班
                            FBResult fbr_1 = new FBResult();
                            fbr_1.JobType = "白班";
                            fbr_1.TimeFrom = day.ToString("yyyy-MM-dd") + " 07:00:00";
                            fbr_1.TimeTo = day.ToString("yyyy-MM-dd") + " 16:00:00";
                            sql = string.Format(@"select * from dbo.场站设备养护任务表 where 设备ID = {0} and 是否反馈 = 1 
                                and 完成时间 >= '{1}' and 完成时间 < '{2}' order by 完成时间 desc", DBTool.ToInt(row["ID"]), fbr_1.TimeFrom, fbr_1.TimeTo);
                            table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                            if (table == null || table.Rows.Count < 1 || errMsg != "")
                            {
                                // Past days without feedback are 未检; FBResult.IsFeedback is not
                                // set anywhere in this method.
                                fbr_1.State = "未检";
                            }
                            else
                            {
                                string taskCode = table.Rows[0]["任务编号"].ToString();
                                var task = new EquipmentMaintenance().GetStationTaskFeedBackDetail("1", "场站养护", null, null, model.Name, taskCode, out statusCode, out errMsg);
                                fbr_1.State = "正常";
                                //is have err
                                if (task.Count > 0)
                                {
                                    foreach (var group in task[0].Groups)
                                    {
                                        foreach (var field in group.Schema)
                                        {
                                            foreach (var value in task[0].Values)
                                            {
                                                if (value.FieldName == field.FieldName)
                                                {
                                                    if (value.FieldValue == "异常" || value.FieldValue == "否")
                                                    {
                                                        fbr_1.State = "异常";
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            model.Result.Add(fbr_1);

                            //夜班
                            FBResult fbr_2 = new FBResult();
                            fbr_2.JobType = "夜班";
                            fbr_2.TimeFrom = day.ToString("yyyy-MM-dd") + " 16:00:00";
                            // The night window ends at 07:00 on the following calendar day, so the
                            // last day of the month reaches into the next month.
                            fbr_2.TimeTo = day.AddDays(1).ToString("yyyy-MM-dd") + " 07:00:00";
                            sql = string.Format(@"select * from dbo.场站设备养护任务表 where 设备ID = {0} and 是否反馈 = 1 
                                    and 完成时间 >= '{1}' and 完成时间 < '{2}' order by 完成时间 desc", DBTool.ToInt(row["ID"]), fbr_2.TimeFrom, fbr_2.TimeTo);
                            table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                            int nowHour = DateTime.Now.Hour;
                            if (table == null || table.Rows.Count < 1 || errMsg != "")
                            {
                                fbr_2.State = "未检";
                            }
                            else if (day == Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd")) && nowHour < 16)
                            {
                                fbr_2.State = "待检";
                            }
                            else
                            {
                                string taskCode = table.Rows[0]["任务编号"].ToString();
                                var task = new EquipmentMaintenance().GetStationTaskFeedBackDetail("1", "场站养护", null, null, model.Name, taskCode, out statusCode, out errMsg);
                                fbr_2.State = "正常";
                                //is have err
                                if (task.Count > 0)
                                {
                                    foreach (var group in task[0].Groups)
                                    {
                                        foreach (var field in group.Schema)
                                        {
                                            foreach (var value in task[0].Values)
                                            {
                                                if (value.FieldName == field.FieldName)
                                                {
                                                    if (value.FieldValue == "异常" || value.FieldValue == "否")
                                                    {
                                                        fbr_2.State = "异常";
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            model.Result.Add(fbr_2);
                        }
                        else
                        {
                            //白班
                            FBResult fbr_1 = new FBResult();
                            fbr_1.JobType = "白班";
                            int nowHour = DateTime.Now.Hour;
                            fbr_1.TimeFrom = day.ToString("yyyy-MM-dd") + " 07:00:00";
                            fbr_1.TimeTo = day.ToString("yyyy-MM-dd") + " 16:00:00";
                            sql = string.Format(@"select * from dbo.场站设备养护任务表 where 设备ID = {0} and 是否反馈 = 1 
                                    and 完成时间 >= '{1}' and 完成时间 < '{2}' order by 完成时间 desc", DBTool.ToInt(row["ID"]), fbr_1.TimeFrom, fbr_1.TimeTo);
                            table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                            //7点之前白班没反馈
                            if (nowHour < 7 || table == null || table.Rows.Count < 1 || errMsg != "")
                            {
                                fbr_1.State = "待检";
                            }
                            else
                            {
                                string taskCode = table.Rows[0]["任务编号"].ToString();
                                var task = new EquipmentMaintenance().GetStationTaskFeedBackDetail("1", "场站养护", null, null, model.Name, taskCode, out statusCode, out errMsg);
                                fbr_1.State = "正常";
                                //is have err
                                if (task.Count > 0)
                                {
                                    foreach (var group in task[0].Groups)
                                    {
                                        foreach (var field in group.Schema)
                                        {
                                            foreach (var value in task[0].Values)
                                            {
                                                if (value.FieldName == field.FieldName)
                                                {
                                                    if (value.FieldValue == "异常" || value.FieldValue == "否")
                                                    {
                                                        fbr_1.State = "异常";
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            model.Result.Add(fbr_1);

                            {
                                //夜班
                                FBResult fbr_2 = new FBResult();
                                fbr_2.JobType = "夜班";
                                fbr_2.TimeFrom = day.ToString("yyyy-MM-dd") + " 16:00:00";
                                fbr_2.TimeTo = day.AddDays(1).ToString("yyyy-MM-dd") + " 07:00:00";
                                sql = string.Format(@"select * from dbo.场站设备养护任务表 where 设备ID = {0} and 是否反馈 = 1 
                                    and 完成时间 >= '{1}' and 完成时间 < '{2}' order by 完成时间 desc", DBTool.ToInt(row["ID"]), fbr_2.TimeFrom, fbr_2.TimeTo);
                                table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                                // The night shift of a future day is 待检 before 16:00 or without a
                                // task.
                                if (nowHour < 16 || table == null || table.Rows.Count < 1 || errMsg != "")
                                {
                                    fbr_2.State = "待检";
                                }
                                else
                                {
                                    string taskCode = table.Rows[0]["任务编号"].ToString();
                                    var task = new EquipmentMaintenance().GetStationTaskFeedBackDetail("1", "场站养护", null, null, model.Name, taskCode, out statusCode, out errMsg);
                                    fbr_2.State = "正常";
                                    //is have err
                                    if (task.Count > 0)
                                    {
                                        foreach (var group in task[0].Groups)
                                        {
                                            foreach (var field in group.Schema)
                                            {
                                                foreach (var value in task[0].Values)
                                                {
                                                    if (value.FieldName == field.FieldName)
                                                    {
                                                        if (value.FieldValue == "异常" || value.FieldValue == "否")
                                                        {
                                                            fbr_2.State = "异常";
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                model.Result.Add(fbr_2);
                            }
                        }
                    }
                    // Each point model carries two FBResult entries per day of the month, day
                    // shift first.
                    result.Add(model);
                }
            }
            catch (Exception)
            {
                statusCode = "2001";
                errMsg = "EX2001：巡检点反馈信息配置有问题，请联系系统管理员";
                return null;
            }
            return result;
        }
        /// <summary>
        /// Returns the same month calendar shape as GetFeedbackMonthResultList but reads
        /// precomputed shift results from 班组巡查统计分析缓存表 instead of querying tasks, so it shows only
        /// what that table already holds. Point rows are matched to cache rows by factory and point
        /// name, and each match becomes one FBResult in cache order.
        /// </summary>
        public List<FeedbackDayModel> GetFeedbackMonthResultListNew(string factoryName, string year, string month, out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";

            //获取当前开始时间
            DateTime fromTime = new DateTime(DBTool.ToInt(year),DBTool.ToInt(month),1);
            // endTime is the first day of the next month; with between in the cache query, rows
            // starting exactly at that midnight are included too.
            DateTime endTime = fromTime.AddMonths(1);
            List<FeedbackDayModel> result = new List<FeedbackDayModel>();
            //首先获取水厂巡检点信息
            string sql = string.Format(@"select t2.名称 水厂名称,t1.* from dbo.舟山三巡点台账表 t1 
                            left join dbo.舟山三巡场站台账表 t2 on t1.PID = t2.ID
                            where t2.名称 = '{0}' and t1.巡检类型 = '班巡' order by t1.种类", EscapeSql(factoryName));
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (table == null || table.Rows.Count < 1)
            {
                statusCode = "2001";
                errMsg = "EX2001：该水厂未配置对应的巡检点，请联系系统管理员";
                return null;
            }
            //直接查询缓存表数据
            sql = "select * from 班组巡查统计分析缓存表 where 水厂 = '"+ EscapeSql(factoryName) + "' and 开始时间 between '" + DBTool.ToDateString(fromTime, "yyyy-MM-dd") + "' and '" + DBTool.ToDateString(endTime, "yyyy-MM-dd") + "'";
            var t2 = DatabaseHelper.Instance.ExecuteDataTable(sql);
            // No cache rows for the month returns null even when the factory has points, so an
            // unfilled month looks like a failure.
            if (t2 == null || t2.Rows.Count < 1)
            {
                statusCode = "2001";
                errMsg = "EX2001：无法获取班组巡查统计分析缓存数据，请检查定时服务执行结果";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                FeedbackDayModel model = new FeedbackDayModel();
                model.FactoryName = DBTool.ToString(row["水厂名称"]);
                model.State = DBTool.ToString(row["状态"]);
                model.Type = DBTool.ToString(row["种类"]);
                model.Name = DBTool.ToString(row["名称"]);
                //与缓存表进行匹配
                foreach (DataRow row2 in t2.Rows)
                {
                    // Matching uses the ledger's 水厂名称 and 名称 text exactly, so a renamed point no
                    // longer picks up its cached rows.
                    if (model.FactoryName == row2["水厂"].ToString() && model.Name == row2["巡检点名称"].ToString())
                    {
                        FBResult rs_2 = new FBResult();
                        rs_2.JobType = DBTool.ToString(row2["巡检班次"]);
                        rs_2.State = DBTool.ToString(row2["反馈状态"]);
                        rs_2.TimeFrom = DBTool.ToString(row2["开始时间"]);
                        rs_2.TimeTo = DBTool.ToString(row2["结束时间"]);
                        model.Result.Add(rs_2);
                    }
                }
                result.Add(model);
            }
            return result;
        }
        /// <summary>
        /// Lists projects with their current activity and three per-project extras: construction
        /// progress, one representative photo and the latest site log. Filters cover type, station
        /// substring, keyword, big-project flag and report-date range; after the page is read, each
        /// row triggers three further queries.
        /// </summary>
        public List<ProjectInfoModel> GetProjectForFlexWithPaging(int pageSize, int pageNum, string sortFields, string direction, string projectType, string dealStation, string projectInfo, string isBigProject, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            List<ProjectInfoModel> logList = new List<ProjectInfoModel>();
            // A project with no FLOWDOINGCASE row keeps a null 活动名称, which becomes "工程已竣工" below;
            // a project with several such rows appears once per row.
            string sql = @"select pt.*,fd.活动名称 from dbo.工程管理项目表 pt
                            left join dbo.FLOWDOINGCASE fd on pt.工单编号 = fd.案件编号 where 1=1 ";
            //项目类型不为空
            if (!string.IsNullOrWhiteSpace(projectType))
            {
                sql += string.Format(" and pt.项目类别 = '{0}'", EscapeSql(projectType));
            }
            //处理站点不为空
            if (!string.IsNullOrWhiteSpace(dealStation))
            {
                // Substring match on the station, so a short name can match several stations.
                sql += string.Format(" and pt.处理站点 like '%{0}%'", EscapeSql(dealStation));
            }
            //关键信息不为空
            if (!string.IsNullOrWhiteSpace(projectInfo))
            {
                sql += string.Format(" and (pt.项目名称 like '%{0}%' or pt.工程概况 like '%{0}%')", EscapeSql(projectInfo.Trim()));
            }
            //是否重大项目不为空
            if (isBigProject == "是")
            {
                sql += string.Format(" and pt.是否重大项目 = '是'");
            }
            else if (isBigProject == "否")
            {
                // "否" also takes rows where the flag was never set.
                sql += string.Format(" and (pt.是否重大项目 = '否' or pt.是否重大项目 is null)");
            }
            //时间范围不为空
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                sql += string.Format(" and pt.上报时间 >= '{0}' and pt.上报时间 < '{1}' ", from.ToString(), to.ToString());
            }
            // totalNum counts the joined rows before paging.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //需要分页
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int fromRow = pageSize * (pageNum - 1) + 1;
                int toRow = (pageSize * pageNum) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, fromRow, toRow, direction == "desc");
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                ProjectInfoModel model = new ProjectInfoModel();
                model.ID = DBTool.ToString(row["ID"]);
                model.CaseNo = DBTool.ToString(row["工单编号"]);
                model.ProjectType = DBTool.ToString(row["项目类别"]);
                model.ProjectName = DBTool.ToString(row["项目名称"]);
                model.PlanFund = DBTool.ToString(row["计划资金"]);
                model.FundSource = DBTool.ToString(row["资金来源"]);
                model.PlanBeginDate = DBTool.ToDateString(row["计划开始实施时间"], "yyyy-MM-dd");
                model.PlanEndDate = DBTool.ToDateString(row["计划结束实施时间"], "yyyy-MM-dd");
                model.DealStation = DBTool.ToString(row["处理站点"]);
                model.ProjectDesc = DBTool.ToString(row["工程概况"]);
                model.Reporter = DBTool.ToString(row["上报人名称"]);
                // ReportTime is yyyy-MM-dd here, whereas GetProjectInfoWithPaging uses DBTool's
                // default format for the same column.
                model.ReportTime = DBTool.ToDateString(row["上报时间"], "yyyy-MM-dd");
                model.PlanArea = DBTool.ToString(row["计划区域"]);
                model.IsBigProject = DBTool.ToString(row["是否重大项目"]);
                model.ApprovalTime = DBTool.ToDateString(row["立项申请时间"], "yyyy-MM-dd");
                model.Team = DBTool.ToString(row["施工班组"]);
                // An empty activity is read as a completed project.
                model.ActiveName = DBTool.ToString(row["活动名称"]) == "" ? "工程已竣工" : DBTool.ToString(row["活动名称"]);
                // Each of these helpers runs its own query per row, so one page of 20 projects
                // costs 60 extra queries.
                model.ConstructProgress = GetProjectConstructProgress(model.CaseNo);
                model.Photo = GetProjectPhoto(model.CaseNo);
                model.Log = GetProjectLastestLog(model.CaseNo);
                logList.Add(model);
            }
            statusCode = "0000"; errMsg = "";
            return logList;
        }
        /// <summary>
        /// Counts projects per 项目类别 under station, keyword and date filters, adds a 重大项目 count, and
        /// returns a fixed set of buckets. The five seeded keys always appear, even at zero, and
        /// any other category found is added after them. "全部" sums the categories named in
        /// projectType, or all categories when projectType is empty, never including 重大项目.
        /// </summary>
        public List<ProjectTypeNum> GetProjectTypeNum(string dealStation, string projectType, string projectInfo, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";
            string sql = @"select pt.* from dbo.工程管理项目表 pt where 1=1 ";
            //处理站点不为空
            if (!string.IsNullOrWhiteSpace(dealStation))
            {
                sql += string.Format(" and pt.处理站点 like '%{0}%'", EscapeSql(dealStation));
            }
            //关键信息不为空
            if (!string.IsNullOrWhiteSpace(projectInfo))
            {
                sql += string.Format(" and (pt.项目名称 like '%{0}%' or pt.工程概况 like '%{0}%')", EscapeSql(projectInfo.Trim()));
            }
            //时间范围不为空
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                sql += string.Format(" and pt.上报时间 >= '{0}' and pt.上报时间 < '{1}' ", from.ToString(), to.ToString());
            }
            List<ProjectTypeNum> list = new List<ProjectTypeNum>();
            // The big-project count reuses the filtered text before grouping, so it follows the
            // same station, keyword and date filters.
            string sqlBigProject = sql + " and 是否重大项目 = '是'";
            // projectType does not filter this query; it only decides which categories add to 全部.
            sql = string.Format("select 项目类别, COUNT(*) as NUM from ({0}) baseTable", sql);
            sql += " group by 项目类别";
            int allType = 0;
            // Seeding keeps these categories in the output with 0 when no project has them.
            Dictionary<string,int> resultDict = new Dictionary<string,int>(){ { "全部",0},{ "外来资金",0},{ "技改",0},{"大修理",0},{"重大项目",0}};
            if (!string.IsNullOrEmpty(sql))
            {
                DataTable t = DatabaseHelper.Instance.ExecuteDataTable(sql);
                // The 重大项目 total is appended as an extra row of the grouped table so the loop
                // below handles it like a category.
                DataRow bigProjectRow = t.NewRow();
                bigProjectRow["项目类别"] = "重大项目";
                bigProjectRow["NUM"] = DatabaseHelper.Instance.GetRecordCount(sqlBigProject, ref errMsg);
                t.Rows.Add(bigProjectRow);
                for (int i = 0; i < t.Rows.Count; i++)
                {
                    EventItemState model = new EventItemState();
                    model.Status = t.Rows[i]["项目类别"].ToString();
                    model.Num = Convert.ToInt32(t.Rows[i]["NUM"]);
                    // Worked example: 技改 5, 大修理 3, 外来资金 2 and a 重大项目 count of 4, with projectType
                    // "技改,大修理", give 全部 = 8 while 重大项目 stays 4; a blank projectType gives 全部 = 10.
                    if (String.IsNullOrEmpty(projectType) || projectType.Split(',').Contains(model.Status))
                    {
                        if (model.Status != "重大项目")
                        {
                            allType += model.Num;
                        }
                    }
                    // A category named like a seeded key replaces its zero; an unseen one is
                    // appended as a new entry.
                    if (resultDict.ContainsKey(model.Status))
                    {
                        resultDict[model.Status] = model.Num;
                    }
                    else
                    {
                        resultDict.Add(model.Status, model.Num);
                    }
                }
                resultDict["全部"] = allType;
            }
            foreach (KeyValuePair<string, int> kv in resultDict)
            {
                var m = new ProjectTypeNum();
                m.ProjectType = kv.Key;
                m.Num = kv.Value;
                list.Add(m);
            }
            if (list == null || list.Count == 0)
            {
                statusCode = "1004";
                errMsg = "EX" + statusCode +"：没有查到各种状态下工程的数量...";
                return null;
            }
            return list;
        }
        /// <summary>
        /// Turns the newest site report's 完成进度 into a label, newest by 当日日期 and then by ID for
        /// reports of the same day. No report, an empty value or "0" give "未开工", exactly "100"
        /// gives "已完工", and any other value gets a percent sign, so "45" becomes "45%".
        /// </summary>
        public string GetProjectConstructProgress(string caseNo)
        {
            string result = "";
            string sql = string.Format(@"select top 1 完成进度 from dbo.工程管理现场信息表
                          where 工单编号 = '{0}'
                          order by 当日日期 desc, ID desc", EscapeSql(caseNo));
            var t = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (t.Rows.Count < 1)
            {
                result = "未开工";
                return result;
            }
            result = t.Rows[0]["完成进度"].ToString();
            // Compared as text, so a value such as "100.0" does not match "100" and is shown as
            // "100.0%".
            if (result == "" || result == "0")
            {
                result = "未开工";
            }
            else if (result == "100")
            {
                result = "已完工";
            }
            else
            {
                result += "%";
            }
            return result;
        }
        /// <summary>
        /// Returns the first photo entry of the newest site report that has any photo at all, or an
        /// empty string when none exists. Columns are taken in the order 隐蔽工程, 覆土深度, 回填材料, 管道接点,
        /// 管沟深度, 试验照片, and the first comma-separated entry of the first non-blank column wins.
        /// </summary>
        public string GetProjectPhoto(string caseNo)
        {
            string sql = string.Format(@"select top 1 隐蔽工程
                                                     ,覆土深度
                                                     ,回填材料
                                                     ,管道接点
                                                     ,管沟深度
                                                     ,试验照片 from dbo.工程管理现场信息表
                                                       where 工单编号 = '{0}' 
                                                      and ((隐蔽工程 <> '' and 隐蔽工程 is not null)
                                                      or (覆土深度 <> '' and 覆土深度 is not null) 
                                                      or (回填材料 <> '' and 回填材料 is not null) 
                                                      or (管道接点 <> '' and 管道接点 is not null) 
                                                      or (管沟深度 <> '' and 管沟深度 is not null) 
                                                      or (试验照片 <> '' and 试验照片 is not null)) 
                                                      order by 当日日期 desc",EscapeSql(caseNo));
            string result = "";
            var t = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (t.Rows.Count < 1)
            {
                return result;
            }
            DataRow row = t.Rows[0];
            // The query admits whitespace-only values, but IsNullOrWhiteSpace skips them here, so
            // such a report can yield an empty result.
            if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["隐蔽工程"])))
            {
                result = "," + DBTool.ToString(row["隐蔽工程"]);
            }
            if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["覆土深度"])))
            {
                result +=  "," + DBTool.ToString(row["覆土深度"]);
            }
            if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["回填材料"])))
            {
                result +=  "," + DBTool.ToString(row["回填材料"]);
            }
            if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["管道接点"])))
            {
                result +=  "," + DBTool.ToString(row["管道接点"]);
            }
            if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["管沟深度"])))
            {
                result +=  "," + DBTool.ToString(row["管沟深度"]);
            }
            if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["试验照片"])))
            {
                result += "," + DBTool.ToString(row["试验照片"]);
            }
            // Worked example: 隐蔽工程 blank, 覆土深度 "a.jpg,b.jpg" and 试验照片 "c.jpg" build
            // ",a.jpg,b.jpg,c.jpg", which trims to "a.jpg,b.jpg,c.jpg" and returns "a.jpg".
            result = result.Trim(',');
            if (result.Contains(','))
            {
                return result.Split(',')[0];
            }
            else
            {
                return result;
            }
        }
        /// <summary>
        /// Summarises the newest site report by 当日日期: its date and day of month, description,
        /// progress, location and reporter, plus every photo with a matching label. Returns null
        /// when the case has no report.
        /// </summary>
        public ProjectLogByMonthModel GetProjectLastestLog(string caseNo)
        {
            // DAY(当日日期) is selected as 当日 so the model's Day needs no date arithmetic in C#.
            string sql = string.Format(@"select top 1 *,DAY(当日日期) 当日 from dbo.工程管理现场信息表
                            where 工单编号 = '{0}' order by 当日日期 desc", EscapeSql(caseNo));
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (table == null || table.Rows.Count < 1)
            {
                return null;
            }
            ProjectLogByMonthModel model = new ProjectLogByMonthModel();
            DataRow row = table.Rows[0];
            model.Date = DBTool.ToDateString(row["当日日期"], "yyyy-MM-dd");
            model.Day = DBTool.ToInt(row["当日"]);
            model.ProjectDesc = DBTool.ToString(row["工程完成情况"]);
            if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["隐蔽工程"])))
            {
                // The first photo column assigns with '=' and later ones append, so Photos starts
                // from this report's values.
                model.Photos = "," + DBTool.ToString(row["隐蔽工程"]);
                // One label is added per comma-separated entry so Photos and PhotoDesc line up by
                // position. Worked example: 隐蔽工程 "p1,p2" and 试验照片 "p3" give Photos "p1,p2,p3" and
                // PhotoDesc "隐蔽工程,隐蔽工程,试验照片".
                for (int i = 0; i < DBTool.ToString(row["隐蔽工程"]).Split(',').Length; i++)
                {
                    model.PhotoDesc += ",隐蔽工程";
                }
            }
            if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["覆土深度"])))
            {
                model.Photos += "," + DBTool.ToString(row["覆土深度"]);
                for (int i = 0; i < DBTool.ToString(row["覆土深度"]).Split(',').Length; i++)
                {
                    model.PhotoDesc += ",覆土深度";
                }
            }
            if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["回填材料"])))
            {
                model.Photos += "," + DBTool.ToString(row["回填材料"]);
                for (int i = 0; i < DBTool.ToString(row["回填材料"]).Split(',').Length; i++)
                {
                    model.PhotoDesc += ",回填材料";
                }
            }
            if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["管道接点"])))
            {
                model.Photos += "," + DBTool.ToString(row["管道接点"]);
                for (int i = 0; i < DBTool.ToString(row["管道接点"]).Split(',').Length; i++)
                {
                    model.PhotoDesc += ",管道接点";
                }
            }
            if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["管沟深度"])))
            {
                model.Photos += "," + DBTool.ToString(row["管沟深度"]);
                for (int i = 0; i < DBTool.ToString(row["管沟深度"]).Split(',').Length; i++)
                {
                    model.PhotoDesc += ",管沟深度";
                }
            }
            if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["试验照片"])))
            {
                model.Photos += "," + DBTool.ToString(row["试验照片"]);
                for (int i = 0; i < DBTool.ToString(row["试验照片"]).Split(',').Length; i++)
                {
                    model.PhotoDesc += ",试验照片";
                }
            }
            // Strips the leading comma that every append left, and any commas at the ends of
            // stored values.
            model.Photos = model.Photos.Trim(',');
            model.PhotoDesc = model.PhotoDesc.Trim(',');
            model.XY = DBTool.ToString(row["当前位置"]);
            // Progress is converted to int here, while GetProjectConstructProgress reads the same
            // column as text.
            model.Progress = DBTool.ToInt(row["完成进度"]);
            model.Reporter = DBTool.ToString(row["录入人"]);
            return model;
        }
        /// <summary>
        /// Lists maintenance tasks of the logged-in worker for the mobile app, with point and
        /// factory names joined from two ledger tables and a normal or abnormal state for fed-back
        /// tasks. bizName selects the ledger pair from 设备关系配置表, level 1 for the parent table and
        /// level 2 for the child; without it the patrol ledgers are used.
        /// </summary>
        public List<FeedbackMobileModel> GetFeedbackResultListForMobile(int pageSize, int pageNum, string sortFields, string direction,
            string userId, string isFeedback, string dateFrom, string dateTo, string bizName, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            List<FeedbackMobileModel> list = new List<FeedbackMobileModel>();
            string treeTable = "舟山三巡场站台账表";
            string leafTable = "舟山三巡点台账表";
            // Configuration failures below return the empty list, not null, each with its own
            // status code.
            if (!string.IsNullOrWhiteSpace(bizName))
            {
                //table00=设备关系配置表
                string sqlqq = "select * from [设备关系配置表] where [业务类型] = '" + EscapeSql(bizName) + "'";
                var tableqq = DatabaseHelper.Instance.ExecuteDataTable(sqlqq);
                if (tableqq == null)
                {
                    statusCode = "0004";
                    errMsg = "业务名称配置错误";
                    return list;
                }
                // DataTable.Select filters the loaded rows in memory; the first level-1 row names
                // the parent ledger table.
                DataRow[] rowsqq = tableqq.Select(" 级别=1 ");
                if (rowsqq == null || rowsqq.Length == 0)
                {
                    statusCode = "00042";
                    errMsg = "父级台账配置错误";
                    return list;
                }
                treeTable = DBTool.ToString(rowsqq[0]["设备台账表"]);
                DataRow[] rowsqq2 = tableqq.Select(" 级别=2 ");
                if (rowsqq == null || rowsqq2.Length == 0)
                {
                    statusCode = "00042";
                    errMsg = "子级台账配置错误";
                    return list;
                }
                // The first level-2 row names the child ledger that 设备ID points into.
                leafTable = DBTool.ToString(rowsqq2[0]["设备台账表"]);
            }
            if (string.IsNullOrWhiteSpace(treeTable) || string.IsNullOrWhiteSpace(leafTable))
            {
                statusCode = "0001";
                errMsg = "台账配置错误";
                return list;
            }
            // The user is looked up by numeric ID; a blank name skips the worker filter below and
            // lists tasks of every worker.
            string workerName = CityWorkFlow.Module.WorkFlowSupport.GetUserInfoByUserID(DBTool.ToInt(userId)).UserName;
            // Ledger table names from configuration are inserted as-is, so each configured name
            // has to be a valid table reference.
            string sql = @"select t1.ID,t1.任务编号,t1.任务养护人,t1.完成时间,t1.是否反馈,t2.种类,t2.名称,t2.编码,t3.名称 as 水厂名称 from dbo.场站设备养护任务表 t1
                            left join " + leafTable + @" t2 on t1.设备ID = t2.ID
                            left join " + treeTable + @" t3 on t2.PID = t3.ID
                            where 1=1  ";
            //登录人
            if (!string.IsNullOrWhiteSpace(workerName))
            {
                sql += string.Format(" and t1.任务养护人 = '{0}'", EscapeSql(workerName));
            }
            //反馈状态
            if (!string.IsNullOrWhiteSpace(isFeedback))
            {
                // The flag is compared as quoted text; "1" is the value the mapping below reads as
                // fed back.
                sql += string.Format(" and t1.是否反馈 = '{0}'", EscapeSql(isFeedback));
            }
            //时间范围不为空
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo) && isFeedback != "0")
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                sql += string.Format(" and t1.完成时间 >= '{0}' and t1.完成时间 < '{1}' ", from.ToString(), to.ToString());
            }
            // totalNum counts the worker's filtered tasks before paging.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //需要分页
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int fromRow = pageSize * (pageNum - 1) + 1;
                int toRow = (pageSize * pageNum) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, fromRow, toRow, direction == "desc");
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004:获取工程信息列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                FeedbackMobileModel model = new FeedbackMobileModel();
                model.FactoryName = DBTool.ToString(row["水厂名称"]);
                model.TaskCode = DBTool.ToString(row["任务编号"]);
                model.FinishTime = DBTool.ToString(row["完成时间"]);
                model.TaskFinishMan = DBTool.ToString(row["任务养护人"]);
                model.Code = DBTool.ToString(row["编码"]);
                model.Type = DBTool.ToString(row["种类"]);
                model.Name = DBTool.ToString(row["名称"]);
                // Any value other than 1 counts as 未检 and gets an empty State with no detail
                // lookup.
                model.IsFeedback = DBTool.ToInt(row["是否反馈"]) == 1 ? "已检" : "未检";
                //判断是否有未完成的反馈
                if (model.IsFeedback == "未检")
                {
                    model.State = "";
                }
                else if (model.IsFeedback == "已检")
                {
                    // Each fed-back task on the page costs one detail call, which also overwrites
                    // statusCode and errMsg; both are reset before returning.
                    var task = new EquipmentMaintenance().GetStationTaskFeedBackDetail("1", "场站养护", null, null, model.Name, model.TaskCode, out statusCode, out errMsg);
                    model.State = "正常";
                    if (task.Count > 0)
                    {
                        // Same abnormal-value scan as the patrol methods, but the extra checks
                        // stop the group and field loops as soon as State becomes 异常.
                        foreach (var group in task[0].Groups)
                        {
                            if (model.State == "异常")
                            {
                                break;
                            }
                            foreach (var field in group.Schema)
                            {
                                if (model.State == "异常")
                                {
                                    break;
                                }
                                foreach (var value in task[0].Values)
                                {
                                    if (value.FieldName == field.FieldName)
                                    {
                                        if (value.FieldValue == "异常" || value.FieldValue == "否")
                                        {
                                            model.State = "异常";
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                list.Add(model);
            }
            statusCode = "0000"; errMsg = "";
            return list;
        }
        //移动app 任务工单页面 养护记录年份列表
        public List<string> GetProjectLogYearList(string caseNo, out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            List<string> yearlist = new List<string>();
            string sql = string.Format(@"select * from (select year(当日日期) 年份 from dbo.工程管理现场信息表 t1 
                          where 工单编号 = '{0}') T
                          group by 年份", EscapeSql(caseNo));
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                errMsg = "EX2001：无法获取工程管理现场信息，请联系开发人员";
                statusCode = "2001";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                if (DBTool.ToString(row["年份"]) != "")
                {
                    yearlist.Add(DBTool.ToString(row["年份"]));
                }
            }
            return yearlist;
        }
        //移动app 任务工单页面 工单流程列表
        public List<ProjectProcessModel> GetProjectProcessList(string caseNo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";errMsg = "";
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                statusCode = "2001";
                errMsg = "EX2001：工程编号不能为空";
                return null;
            }
            List<ProjectProcessModel> list = new List<ProjectProcessModel>();
            // Implicit joins: the case's 流程名称 picks a flow definition, whose 流程ID lists its nodes.
            string sql = string.Format(@"select t3.序号,t1.工单编号,t2.流程名称,t3.节点名称 from dbo.工单流程状态表 t1,dbo.FLOWCTRLTBL t2,dbo.FLOWNODE t3
                                  where t1.流程名称 = t2.流程名称 and t2.流程ID = t3.流程ID 
                                  and t1.工单编号 = '{0}' order by t3.序号 asc", EscapeSql(caseNo));
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (table == null || table.Rows.Count < 1)
            {
                statusCode = "2001";
                errMsg = "EX2001：该工程未配置合理的流程，请联系系统管理员";
                return null;
            }
            //判断上报工单是否结束
            sql = string.Format(@"select 是否结束 from dbo.工单流程状态表 where 工单编号 = '{0}'", EscapeSql(caseNo));
            // 是否结束 is read as an int; 1 marks every node as done below.
            int isFinished = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql));
            //更新流程状态表在办节点
            sql = string.Format(@"select 序号 from 
                              (select t3.序号,t1.工单编号,t2.流程名称,t3.节点名称 from dbo.工单流程状态表 t1,dbo.FLOWCTRLTBL t2,dbo.FLOWNODE t3
                              where t1.流程名称 = t2.流程名称 and t2.流程ID = t3.流程ID 
                              and t1.工单编号 = '{0}') T, FLOWDOINGCASE doing
                              where T.节点名称 = doing.活动名称 and doing.案件编号 = '{0}'", EscapeSql(caseNo));
            // Keeps 100 when 是否结束 is 1; only unfinished cases look up the node matching the
            // current activity.
            int doingNode = 100;
            if (isFinished != 1)
            {
                // When this lookup yields 0, the loop marks every node 已办.
                doingNode = DBTool.ToInt(DatabaseHelper.Instance.ExecuteScalar(sql));
            }
            for (int i = 0; i < table.Rows.Count; i++)
            {
                ProjectProcessModel model = new ProjectProcessModel();
                DataRow row = table.Rows[i];
                model.OrderNum = DBTool.ToInt(row["序号"]);
                model.FlowName = DBTool.ToString(row["流程名称"]);
                model.NodeName = DBTool.ToString(row["节点名称"]);
                // Takes the newest forward (移交方向 = 1) history entry for this node; a null result
                // leaves the node's handler, time and opinion unset.
                DataTable table2 = GetProjectNodeInfo(caseNo, model.FlowName, model.NodeName);
                if (table2 != null && table2.Rows.Count == 1)
                {
                    DataRow row2 = table2.Rows[0];
                    model.DealDepartment = DBTool.ToString(row2["操作人部门"]);
                    model.Undertaker = DBTool.ToString(row2["操作人名称"]);
                    model.DoneTime = DBTool.ToDateString(row2["操作时间"]);
                    model.Opinion = DBTool.ToString(row2["描述"]);
                    if (model.OrderNum > 1)
                    {
                        // Uses list[i-1], the entry built on the previous pass; hours stay 0 when
                        // either time is blank. Worked example: a previous node done at 09:00 and
                        // this one at 10:30 give 1.5 hours, rounded to three decimals.
                        if(list[i-1].DoneTime == "" || row2["操作时间"].ToString() == "")
                        {
                            model.SpendHours = 0;
                        }
                        else
                        {
                            //获取相邻两个节点办理小时数
                            DateTime t1 = Convert.ToDateTime(DBTool.ToDateString(list[i - 1].DoneTime));
                            TimeSpan ts = Convert.ToDateTime(DBTool.ToDateString(row2["操作时间"])) - t1;
                            model.SpendHours = Math.Round(ts.TotalHours, 3);
                        }
                    }
                }
                // Worked example with doingNode 3: nodes 1 and 2 are 已办, node 3 is 在办, nodes 4 and
                // later are 待办.
                if (isFinished == 1 || doingNode == 0)
                { 
                    model.NodeState = "已办";
                }
                else if (model.OrderNum < doingNode)
                {
                    model.NodeState = "已办";
                }
                else if (model.OrderNum == doingNode)
                {
                    model.NodeState = "在办";
                }
                else
                {
                    model.NodeState = "待办";
                }
                list.Add(model);
            }
            return list;
        }
        /// <summary>
        /// Fetches the newest forward-transfer history entry (移交方向 = 1) for one case, flow and
        /// node, newest by 操作时间. Returns null instead of an empty table when none exists, so
        /// callers test for null before reading Rows[0].
        /// </summary>
        public DataTable GetProjectNodeInfo(string caseNo, string flowName, string nodeName)
        {
            string sql = string.Format(@"select top 1 * from dbo.工单历史操作记录表 where 工单编号 = '{0}'
                                  and 流程名称 = '{1}' and 节点名称 = '{2}' and 移交方向 = 1
                                  order by 操作时间 desc",EscapeSql(caseNo),EscapeSql(flowName),EscapeSql(nodeName));
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (table == null || table.Rows.Count < 1)
            {
                return null;
            }
            return table;
        }
        /// <summary>
        /// Summarises a case's site reports for one year by month: report count, highest 完成进度 and
        /// photo count, months ascending. Months without reports are absent rather than zero, and a
        /// year with none returns null with statusCode "3001".
        /// </summary>
        public List<ProjectLogByYearModel> GetProjectLogByYearList(string caseNo, string year, out string statusCode, out string errMsg)
        {
            statusCode = "0000";errMsg = "";
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                statusCode = "2001";
                errMsg = "EX2001：工程编号不能为空";
                return null;
            }
            string sql = string.Format(@"select MONTH(当日日期) 月份,COUNT(*) 日志数量,MAX(完成进度) 进度 
                            from dbo.工程管理现场信息表 where 工单编号 = '{0}' and YEAR(当日日期) = {1}
                            group by MONTH(当日日期) order by 月份 asc", EscapeSql(caseNo), DBTool.ToInt(year));
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || table.Rows.Count < 1)
            {
                statusCode = "3001";
                errMsg = "EX3001：该工程本年度没有上报施工现场日志";
                return null;
            }
            List<ProjectLogByYearModel> list = new List<ProjectLogByYearModel>();
            foreach (DataRow row in table.Rows)
            {
                ProjectLogByYearModel model = new ProjectLogByYearModel();
                model.Year = DBTool.ToInt(year);
                model.Month = DBTool.ToInt(row["月份"]);
                model.LogNum = DBTool.ToInt(row["日志数量"]);
                model.Progress = DBTool.ToInt(row["进度"]);
                // GetPhotoNumByMonth re-reads that month's rows, so each listed month costs one
                // more query.
                model.PhotoNum = GetPhotoNumByMonth(caseNo, model.Year, model.Month);
                list.Add(model);
            }
            return list;
        }
        /// <summary>
        /// Lists a case's site reports for an optional year and month, ordered by day of month,
        /// each with its photos and aligned labels in the same way as GetProjectLastestLog.
        /// </summary>
        public List<ProjectLogByMonthModel> GetProjectLogByMonthList(string caseNo, string year, string month, out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";
            if (string.IsNullOrWhiteSpace(caseNo))
            {
                statusCode = "2001";
                errMsg = "EX2001：工程编号不能为空";
                return null;
            }
            string sql = string.Format(@"select DAY(当日日期) 当日,工程完成情况,隐蔽工程,覆土深度,回填材料,管道接点,管沟深度,试验照片,当前位置,当日日期,录入人
                            from dbo.工程管理现场信息表 where 工单编号 = '{0}'",EscapeSql(caseNo));
            if (!string.IsNullOrWhiteSpace(year))
            {
                // Year and month filters are independent: month alone selects that month in every
                // year, and ordering by day then mixes the years.
                sql += string.Format(" and YEAR(当日日期) = {0}",DBTool.ToInt(year));
            }
            if (!string.IsNullOrWhiteSpace(month))
            {
                sql += string.Format(" and MONTH(当日日期) = {0}", DBTool.ToInt(month));
            }
            // Ordering by day only, so several reports on the same day come back in database
            // order.
            sql += " order by 当日 asc";
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || table.Rows.Count < 1)
            {
                statusCode = "3001";
                errMsg = "EX3001：该工程本月没有上报施工现场日志";
                return null;
            }
            List<ProjectLogByMonthModel> list = new List<ProjectLogByMonthModel>();
            foreach (DataRow row in table.Rows)
            {
                ProjectLogByMonthModel model = new ProjectLogByMonthModel();
                model.Date = DBTool.ToDateString(row["当日日期"], "yyyy-MM-dd");
                model.Reporter = DBTool.ToString(row["录入人"]);
                model.Day = DBTool.ToInt(row["当日"]);
                model.ProjectDesc = DBTool.ToString(row["工程完成情况"]);
                if (!string.IsNullOrWhiteSpace(CityServer.Lawer.DBTool.ToString(row["隐蔽工程"])))
                {
                    model.Photos = "," + CityServer.Lawer.DBTool.ToString(row["隐蔽工程"]);
                    // One label per comma-separated entry keeps PhotoDesc aligned with Photos, as
                    // in GetProjectLastestLog.
                    for (int j = 0; j < CityServer.Lawer.DBTool.ToString(row["隐蔽工程"]).Split(',').Length; j++)
                    {
                        model.PhotoDesc += ",隐蔽工程";
                    }
                }
                if (!string.IsNullOrWhiteSpace(CityServer.Lawer.DBTool.ToString(row["覆土深度"])))
                {
                    model.Photos += "," + CityServer.Lawer.DBTool.ToString(row["覆土深度"]);
                    for (int j = 0; j < CityServer.Lawer.DBTool.ToString(row["覆土深度"]).Split(',').Length; j++)
                    {
                        model.PhotoDesc += ",覆土深度";
                    }
                }
                if (!string.IsNullOrWhiteSpace(CityServer.Lawer.DBTool.ToString(row["回填材料"])))
                {
                    model.Photos += "," + CityServer.Lawer.DBTool.ToString(row["回填材料"]);
                    for (int j = 0; j < CityServer.Lawer.DBTool.ToString(row["回填材料"]).Split(',').Length; j++)
                    {
                        model.PhotoDesc += ",回填材料";
                    }
                }
                if (!string.IsNullOrWhiteSpace(CityServer.Lawer.DBTool.ToString(row["管道接点"])))
                {
                    model.Photos += "," + CityServer.Lawer.DBTool.ToString(row["管道接点"]);
                    for (int j = 0; j < CityServer.Lawer.DBTool.ToString(row["管道接点"]).Split(',').Length; j++)
                    {
                        model.PhotoDesc += ",管道接点";
                    }
                }
                if (!string.IsNullOrWhiteSpace(CityServer.Lawer.DBTool.ToString(row["管沟深度"])))
                {
                    model.Photos += "," + CityServer.Lawer.DBTool.ToString(row["管沟深度"]);
                    for (int j = 0; j < CityServer.Lawer.DBTool.ToString(row["管沟深度"]).Split(',').Length; j++)
                    {
                        model.PhotoDesc += ",管沟深度";
                    }
                }
                if (!string.IsNullOrWhiteSpace(CityServer.Lawer.DBTool.ToString(row["试验照片"])))
                {
                    model.Photos += "," + CityServer.Lawer.DBTool.ToString(row["试验照片"]);
                    for (int j = 0; j < CityServer.Lawer.DBTool.ToString(row["试验照片"]).Split(',').Length; j++)
                    {
                        model.PhotoDesc += ",试验照片";
                    }
                }
                model.Photos = model.Photos.Trim(',');
                model.PhotoDesc = model.PhotoDesc.Trim(',');
                model.XY = CityServer.Lawer.DBTool.ToString(row["当前位置"]);
                list.Add(model);
            }
            return list;
        }
        /// <summary>
        /// Counts the photo entries of a case's reports in one month by joining each row's six
        /// photo columns and counting the comma-separated parts. Worked example: a row with 覆土深度
        /// "a,b" and 试验照片 "c" gives ",a,b,c", trimmed to "a,b,c", which counts 3.
        /// </summary>
        public int GetPhotoNumByMonth(string caseNo, int year, int month)
        {
            string sql = string.Format(@"select * from dbo.工程管理现场信息表 
                                    where 工单编号 = '{0}' and YEAR(当日日期) = {1} and MONTH(当日日期) = {2}", EscapeSql(caseNo), year, month);
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql);
            if (table == null || table.Rows.Count < 1)
            {
                return 0;
            }
            int result = 0;
            foreach (DataRow row in table.Rows)
            {
                string s = "";
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["隐蔽工程"])))
                {
                    s = "," + DBTool.ToString(row["隐蔽工程"]);
                }
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["覆土深度"])))
                {
                    s +=  "," + DBTool.ToString(row["覆土深度"]);
                }
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["回填材料"])))
                {
                    s +=  "," + DBTool.ToString(row["回填材料"]);
                }
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["管道接点"])))
                {
                    s +=  "," + DBTool.ToString(row["管道接点"]);
                }
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["管沟深度"])))
                {
                    s +=  "," + DBTool.ToString(row["管沟深度"]);
                }
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["试验照片"])))
                {
                    s +=  "," + DBTool.ToString(row["试验照片"]);
                }
                s = s.Trim(',');
                // "".Split(',') returns one empty element, so rows without photos would otherwise
                // add 1.
                if (s != "")
                {
                    result += s.Split(',').Length;
                }
            }
            return result;
        }
        /// <summary>
        /// Lists pipe-burst events from two sources in one union: leak-repair events of type 明漏
        /// with content 管道漏水 (source 检漏维修) and hotline reports whose hotxx_20 is 爆管 (source 承诺服务).
        /// Both branches are mapped onto the same column names so the filters, count and paging act
        /// on the combined set.
        /// </summary>
        public List<TubeEventModel> GetTubeEventForFlexWithPaging(int pageSize, int pageNum, string sortFields, string direction, string eventName,
            string pipeDN, string dealStation, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            List<TubeEventModel> list = new List<TubeEventModel>();
            // For hotline rows 口径 is 'DN' plus HOTXX_27 when that is non-empty; the case has no
            // else and yields NULL otherwise, so such rows never match a diameter filter.
            string sql = @"select * from (select '检漏维修' as 事件来源,事件编号,事件状态,事件名称,上报人名称,上报人部门
                              ,上报时间,处理站点,口径_验证 as 口径,漏点位置 as 位置,坐标位置
                              from dbo.检漏维修事件表
                              where 事件类型 = '明漏' and  事件内容 = '管道漏水'
                              union all
                              select '承诺服务' as 事件来源, 事件编号,事件状态,事件名称,上报人名称,上报人部门
                              ,上报时间,处理站点,(case when HOTXX_27 <> '' then ('DN' + HOTXX_27) end) as 口径,HOTXX_7 as 位置,坐标位置
                              from dbo.热线上报事件表
                              where hotxx_20 = '爆管') T1 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                sql += string.Format(" and 事件名称 = '{0}'", EscapeSql(eventName));
            }
            if (!string.IsNullOrWhiteSpace(pipeDN))
            {
                // Exact match on the combined 口径 text, which for hotline rows carries the DN
                // prefix.
                sql += string.Format(" and 口径 = '{0}'", EscapeSql(pipeDN));
            }
            if (!string.IsNullOrWhiteSpace(dealStation))
            {
                sql += string.Format(" and 处理站点 = '{0}'", EscapeSql(dealStation));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}' ", from.ToString(), to.ToString());
            }
            // totalNum counts events from both sources together.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //需要分页
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int fromRow = pageSize * (pageNum - 1) + 1;
                int toRow = (pageSize * pageNum) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, fromRow, toRow, direction == "desc");
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取爆管事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                TubeEventModel model = new TubeEventModel();
                model.EventCode = DBTool.ToString(row["事件编号"]);
                model.EventState = DBTool.ToString(row["事件状态"]);
                // EventSource is the literal label of the union branch the row came from.
                model.EventSource = DBTool.ToString(row["事件来源"]);
                model.EventName = DBTool.ToString(row["事件名称"]);
                model.Reporter = DBTool.ToString(row["上报人名称"]);
                model.ReportDepart = DBTool.ToString(row["上报人部门"]);
                model.ReportTime = DBTool.ToDateString(row["上报时间"]);
                model.DealStation = DBTool.ToString(row["处理站点"]);
                model.PipeDN = DBTool.ToString(row["口径"]);
                model.Address = DBTool.ToString(row["位置"]);
                model.XY = DBTool.ToString(row["坐标位置"]);
                list.Add(model);
            }
            statusCode = "0000"; errMsg = "";
            return list;
        }
        /// <summary>
        /// Lists hidden-danger reports from 安全隐患上报表 by level, reporting department, event-number
        /// substring and date range, with no paging or total count.
        /// </summary>
        public List<SafetyEventModel> GetSafetyEventForFlex(string level, string depart, string dateFrom,
            string dateTo, string info,out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";
            List<SafetyEventModel> list = new List<SafetyEventModel>();
            string sql = @"select * from 安全隐患上报表 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(level))
            {
                sql += string.Format(" and 隐患级别 = '{0}'", EscapeSql(level));
            }
            if (!string.IsNullOrWhiteSpace(depart))
            {
                sql += string.Format(" and 上报人部门 = '{0}'", EscapeSql(depart));
            }
            if (!string.IsNullOrWhiteSpace(info))
            {
                sql += string.Format(" and 事件编号 like '%{0}%'",EscapeSql(info));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                // The 是否删除 is null condition is appended together with the date range, so it
                // applies only when both bounds are given.
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}' and  是否删除 is null ", from.ToString(), to.ToString());
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取安全隐患事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                SafetyEventModel model = new SafetyEventModel();
                model.EventCode = DBTool.ToString(row["事件编号"]);
                model.EventState = DBTool.ToString(row["事件状态"]);
                model.Reason = DBTool.ToString(row["产生原因"]);
                model.EventName = DBTool.ToString(row["事件名称"]);
                model.Reporter = DBTool.ToString(row["上报人名称"]);
                model.ReportDepart = DBTool.ToString(row["上报人部门"]);
                model.ReportTime = DBTool.ToDateString(row["上报时间"]);
                model.DealStation = DBTool.ToString(row["处理站点"]);
                model.Level = DBTool.ToString(row["隐患级别"]);
                model.XY = DBTool.ToString(row["坐标位置"]);
                model.Content = DBTool.ToString(row["隐患内容"]);
                list.Add(model);
            }
            statusCode = "0000"; errMsg = "";
            return list;
        }
        /// <summary>
        /// Returns the distinct diameters found in the same two-source burst-event union, for a
        /// filter list; NULL diameters are dropped in SQL and empty ones in the loop.
        /// </summary>
        public List<string> GetTubeEventPipeDN(out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            List<string> list = new List<string>();
            string sql = @"select 口径 from (select 事件编号,事件状态,事件名称,上报人名称,上报人部门
                              ,上报时间,处理站点,口径_验证 as 口径,漏点位置 as 位置,坐标位置
                              from dbo.检漏维修事件表
                              where 事件类型 = '明漏' and  事件内容 = '管道漏水'
                              union all
                              select 事件编号,事件状态,事件名称,上报人名称,上报人部门
                              ,上报时间,处理站点,(case when HOTXX_27 <> '' then ('DN' + HOTXX_27) end) as 口径,HOTXX_7 as 位置,坐标位置
                              from dbo.热线上报事件表
                              where hotxx_20 = '爆管') T1 where 1=1
                              and 口径 is not null
                              group by 口径";
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                errMsg = "EX2001：无法获取爆管事件口径枚举，请联系开发人员";
                statusCode = "2001";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                if (DBTool.ToString(row["口径"]) != "")
                {
                    list.Add(DBTool.ToString(row["口径"]));
                }
            }
            return list;
        }
        /// <summary>
        /// Returns the distinct handling stations of burst events, sorted descending by name
        /// through the outer select; NULL stations are dropped in SQL and empty ones in the loop.
        /// </summary>
        public List<string> GetTubeEventDealStation(out string statusCode, out string errMsg)
        {
            errMsg = "";
            statusCode = "0000";
            List<string> list = new List<string>();
            string sql = @"select * from (select 处理站点 from (select 事件编号,事件状态,事件名称,上报人名称,上报人部门
                              ,上报时间,处理站点,口径_验证 as 口径,漏点位置 as 位置,坐标位置
                              from dbo.检漏维修事件表
                              where 事件类型 = '明漏' and  事件内容 = '管道漏水'
                              union all
                              select 事件编号,事件状态,事件名称,上报人名称,上报人部门
                              ,上报时间,处理站点,(case when HOTXX_27 <> '' then ('DN' + HOTXX_27) end) as 口径,HOTXX_7 as 位置,坐标位置
                              from dbo.热线上报事件表
                              where hotxx_20 = '爆管') T1 where 1=1
                              and 处理站点 is not null
                              group by 处理站点) T
                              order by 处理站点 desc";
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                errMsg = "EX2001：无法获取爆管事件处理站点枚举，请联系开发人员";
                statusCode = "2001";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                if (DBTool.ToString(row["处理站点"]) != "")
                {
                    list.Add(DBTool.ToString(row["处理站点"]));
                }
            }
            return list;
        }
        /// <summary>
        /// Counts burst events per calendar month over the union, optionally for one source,
        /// ordered by year then month. eventName is compared with the source label, so the values
        /// that match are 检漏维修 and 承诺服务.
        /// </summary>
        public List<TubeEventByMonth> GetTubeEventStatByMonth(string eventName, string dateFrom, 
            string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<TubeEventByMonth> list = new List<TubeEventByMonth>();
            string sql = @"select YEAR(上报时间) y,MONTH(上报时间) m,COUNT(*) n from (select '检漏维修' as 事件来源,事件编号,事件状态,事件名称,上报人名称,上报人部门
                  ,上报时间,处理站点,口径_验证 as 口径,漏点位置 as 位置,坐标位置
                  from dbo.检漏维修事件表
                  where 事件类型 = '明漏' and  事件内容 = '管道漏水'
                  union all
                  select '承诺服务' as 事件来源, 事件编号,事件状态,事件名称,上报人名称,上报人部门
                  ,上报时间,处理站点,(case when HOTXX_27 <> '' then ('DN' + HOTXX_27) end) as 口径,HOTXX_7 as 位置,坐标位置
                  from dbo.热线上报事件表
                  where hotxx_20 = '爆管') T1 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(eventName))
            {
                sql += string.Format(" and 事件来源 = '{0}'", EscapeSql(eventName));
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}' ", from.ToString(), to.ToString());
            }
            // Grouping by YEAR and MONTH keeps the same month of different years apart; months
            // without events are absent.
            sql += " group by YEAR(上报时间),MONTH(上报时间)";
            // Wrapping lets the sort use the y and m aliases of the grouped select.
            sql = string.Format("select * from ({0}) T order by y,m",sql);
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取爆管事件统计信息失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                TubeEventByMonth model = new TubeEventByMonth();
                model.Year = DBTool.ToInt(row["y"]);
                model.Month = DBTool.ToInt(row["m"]);
                model.Sum = DBTool.ToInt(row["n"]);
                list.Add(model);
            }
            statusCode = "0000"; errMsg = "";
            return list;
        }
        /// <summary>
        /// Counts hotline reports per month, optionally for one event type, where the type column
        /// is named by the data-dictionary entry 热线事件类型字段 and falls back to HOTXX_9 when that is
        /// blank.
        /// </summary>
        public List<HotlineEventByMonth> GetHotlineEventStatByMonth(string eventType, string dateFrom, 
            string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<HotlineEventByMonth> list = new List<HotlineEventByMonth>();
            string sql = @"select YEAR(上报时间) y,MONTH(上报时间) m,COUNT(*) n from(select * from dbo.热线上报事件表) T1 where 1=1 ";
            if (!string.IsNullOrWhiteSpace(eventType))
            {
                string eventTypeColumn = WorkFlowSupport.getDataDictValue("热线事件类型字段");
                if (string.IsNullOrWhiteSpace(eventTypeColumn))
                {
                    eventTypeColumn = "HOTXX_9";
                }
                // The column name is inserted as configured; only the compared value is escaped.
                sql += " and "+eventTypeColumn+" = '"+EscapeSql(eventType)+"' ";
            }
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}' ", from.ToString(), to.ToString());
            }
            sql += " group by YEAR(上报时间),MONTH(上报时间)";
            sql = string.Format("select * from ({0}) T order by y,m", sql);
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取爆管事件统计信息失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                HotlineEventByMonth model = new HotlineEventByMonth();
                model.Year = DBTool.ToInt(row["y"]);
                model.Month = DBTool.ToInt(row["m"]);
                model.Sum = DBTool.ToInt(row["n"]);
                list.Add(model);
            }
            statusCode = "0000"; errMsg = "";
            return list;
        }
        /// <summary>
        /// Counts burst events per handling station and gives each station's share of the total,
        /// leaving any station whose name contains 热线中心 out of both the list and the total.
        /// </summary>
        public List<TubeEventByStation> GetTubeEventStatByStation(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<TubeEventByStation> list = new List<TubeEventByStation>();
            string sql = @"select * from (select '检漏维修' as 事件来源,上报站点,事件编号,事件状态,事件名称,上报人名称,上报人部门
                          ,上报时间,处理站点,口径_验证 as 口径,漏点位置 as 位置,坐标位置
                          from dbo.检漏维修事件表
                          where 事件类型 = '明漏' and  事件内容 = '管道漏水'
                          union all
                          select '承诺服务' as 事件来源,上报站点,事件编号,事件状态,事件名称,上报人名称,上报人部门
                          ,上报时间,处理站点,(case when HOTXX_27 <> '' then ('DN' + HOTXX_27) end) as 口径,HOTXX_7 as 位置,坐标位置
                          from dbo.热线上报事件表
                          where hotxx_20 = '爆管') T1 where 1=1 ";
            //开始时间和新增时间
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}' ", from.ToString(), to.ToString());
            }
            sql = string.Format("select 处理站点,count(*) n from ({0}) T group by 处理站点", sql);
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取爆管事件统计信息失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            // Two passes: the first sums the included counts, the second divides by that sum.
            // Worked example: A 30, B 10 and a 热线中心 station 5 give s = 40, so A gets 75 and B 25
            // percent.
            int s = 0;
            foreach (DataRow row in table.Rows)
            {
                if (!row["处理站点"].ToString().Contains("热线中心"))
                {
                    s += DBTool.ToInt(row["n"]);
                }
            }
            foreach (DataRow row in table.Rows)
            {
                TubeEventByStation model = new TubeEventByStation();
                if (!row["处理站点"].ToString().Contains("热线中心"))
                {
                    model.Station = DBTool.ToString(row["处理站点"]);
                    model.Sum = DBTool.ToInt(row["n"]);
                    // count(*) is at least 1 for every group, so s is positive whenever a row
                    // reaches this line.
                    model.Percent = Math.Round((double)model.Sum *100/s,2); 
                    list.Add(model);
                }
            }
            statusCode = "0000"; errMsg = "";
            return list;
        }
        /// <summary>
        /// Same share calculation as GetTubeEventStatByStation but over all hotline reports and
        /// every station, 热线中心 included; shares sum to about 100 after rounding to two decimals.
        /// </summary>
        public List<HotlineEventByStation> GetHotlineEventStatByStation(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<HotlineEventByStation> list = new List<HotlineEventByStation>();
            string sql = @"select * from dbo.热线上报事件表 where 1=1 ";
            //开始时间和新增时间
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}' ", from.ToString(), to.ToString());
            }
            sql = string.Format("select 处理站点,count(*) n from ({0}) T group by 处理站点", sql);
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取承诺服务事件统计信息失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            int s = 0;
            foreach (DataRow row in table.Rows)
            {
                s += DBTool.ToInt(row["n"]);
            }
            foreach (DataRow row in table.Rows)
            {
                HotlineEventByStation model = new HotlineEventByStation();
                model.Station = DBTool.ToString(row["处理站点"]);
                model.Sum = DBTool.ToInt(row["n"]);
                model.Percent = Math.Round((double)model.Sum * 100 / s, 2);
                list.Add(model);
            }
            statusCode = "0000"; errMsg = "";
            return list;
        }
        /// <summary>
        /// Counts hotline reports per HOTXX_9 value in the date range; groups whose value is blank
        /// are dropped.
        /// </summary>
        public List<HotlineEventByType> GetHotlineEventStatByType(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<HotlineEventByType> list = new List<HotlineEventByType>();
            string sql = @"select * from dbo.热线上报事件表 where 1=1 ";
            //开始时间和新增时间
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}' ", from.ToString(), to.ToString());
            }
            sql = string.Format("select HOTXX_9,count(*) n from ({0}) T group by HOTXX_9", sql);
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取承诺服务事件统计信息失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                HotlineEventByType model = new HotlineEventByType();
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["HOTXX_9"])))
                {
                    model.EventType = DBTool.ToString(row["HOTXX_9"]);
                    model.Sum = DBTool.ToInt(row["n"]);
                    list.Add(model);
                }
            }
            statusCode = "0000"; errMsg = "";
            return list;
        }
        /// <summary>
        /// Pages hotline reports that have a location, either in 坐标位置 or as separate X and Y, and
        /// returns ID, type, handling department and coordinates.
        /// </summary>
        public List<HotlineEventInfo> GetHotlineEventInfo(int pageSize, int pageNum, string sortFields, string direction, string dateFrom,
            string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            List<HotlineEventInfo> list = new List<HotlineEventInfo>();
            string sql = @"select * from dbo.热线上报事件表 where (坐标位置 is not null or (X is not null and Y is not null)) ";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}' ", from.ToString(), to.ToString());
            }
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //需要分页
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int fromRow = pageSize * (pageNum - 1) + 1;
                int toRow = (pageSize * pageNum) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, fromRow, toRow, direction == "desc");
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取爆管事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                HotlineEventInfo model = new HotlineEventInfo();
                // Rows with blank HOTXX_9 are dropped after paging, so a page can hold fewer than
                // pageSize items while totalNum still counts them.
                if (!string.IsNullOrWhiteSpace(DBTool.ToString(row["HOTXX_9"])))
                {
                    model.ID = DBTool.ToString(row["ID"]);
                    model.EventType = DBTool.ToString(row["HOTXX_9"]);
                    // A station written as "站点_name" is cut to the part after the first
                    // underscore, so "站点_东区" becomes "东区" and text after a second underscore is
                    // lost.
                    model.DealDepart = DBTool.ToString(row["处理站点"]).Contains("站点_") ? DBTool.ToString(row["处理站点"]).Split('_')[1] : DBTool.ToString(row["处理站点"]);
                    // When 坐标位置 is empty the coordinates are rebuilt as "X,Y" from the separate
                    // columns.
                    model.XY = DBTool.ToString(row["坐标位置"]) == "" ? DBTool.ToString(row["X"]) + "," + DBTool.ToString(row["Y"]) : DBTool.ToString(row["坐标位置"]);
                    list.Add(model);
                }
            }
            statusCode = "0000"; errMsg = "";
            return list;
        }
        /// <summary>
        /// Loads details for a comma-separated list of hotline report IDs, each escaped and quoted
        /// into an IN list. A null ids throws inside the try and comes back as statusCode "4001"
        /// with the exception's message.
        /// </summary>
        public List<HotlineEventDetailInfo> GetHotlineEventInfoList(string ids, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<HotlineEventDetailInfo> list = new List<HotlineEventDetailInfo>();
            try
            {
                string sql = @"select * from dbo.热线上报事件表 where 1=1";
                sql += string.Format(" and ID in ({0}) ", String.Join(",", ids.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
                DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
                if (table == null || errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "EX1004：获取承诺服务事件统计信息失败，可能需要更新数据库，请联系DBA";
                    return null;
                }
                foreach (DataRow row in table.Rows)
                {
                    HotlineEventDetailInfo model = new HotlineEventDetailInfo();
                    model.EventCode = DBTool.ToString(row["事件编号"]);
                    model.EventType = DBTool.ToString(row["HOTXX_9"]);
                    model.EventClass = DBTool.ToString(row["HOTXX_10"]);
                    model.State = DBTool.ToString(row["事件状态"]);
                    model.ReportDepart = DBTool.ToString(row["上报人部门"]);
                    model.ReportTime = DBTool.ToDateString(row["上报时间"]);
                    model.DealDepart = DBTool.ToString(row["HOTXX_17"]);
                    model.DealTime = DBTool.ToString(row["HOTXX_16"]);
                    model.Name = DBTool.ToString(row["HOTXX_2"]);
                    model.Address = DBTool.ToString(row["HOTXX_7"]);
                    model.TelNO = DBTool.ToString(row["HOTXX_5"]);
                    list.Add(model);
                }
            }
            catch (Exception e)
            {
                statusCode = "4001";
                errMsg = e.Message;
                return null;
            }

            statusCode = "0000"; errMsg = "";
            return list;
        }
        /// <summary>
        /// Builds a per-diameter table of burst counts with one column per source. The inner query
        /// counts events per source and diameter; the outer one pivots them with conditional SUMs,
        /// so a diameter seen in only one source has NULL in the other column.
        /// </summary>
        public List<TubeEventByDN> GetTubeEventStatByDN(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000";
            errMsg = "";
            List<TubeEventByDN> list = new List<TubeEventByDN>();
            string sql = @"select * from (select '检漏维修' as 事件来源,上报站点,事件编号,事件状态,事件名称,上报人名称,上报人部门
                          ,上报时间,处理站点,口径_验证 as 口径,漏点位置 as 位置,坐标位置
                          from dbo.检漏维修事件表
                          where 事件类型 = '明漏' and  事件内容 = '管道漏水'
                          union all
                          select '承诺服务' as 事件来源,上报站点,事件编号,事件状态,事件名称,上报人名称,上报人部门
                          ,上报时间,处理站点,(case when HOTXX_27 <> '' then ('DN' + HOTXX_27) end) as 口径,HOTXX_7 as 位置,坐标位置
                          from dbo.热线上报事件表
                          where hotxx_20 = '爆管') T1 where 1=1 and 口径 is not null ";
            //开始时间和新增时间
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                sql += string.Format(" and 上报时间 >= '{0}' and 上报时间 < '{1}' ", from.ToString(), to.ToString());
            }
            //对SQL结果集进行大转小
            sql = string.Format(@"select 
                            t2.口径,
                            Sum(CASE when t2.事件来源 = '承诺服务' then t2.数量 end) as 承诺服务,
                            Sum(CASE when t2.事件来源 = '检漏维修' then t2.数量 end) as 检漏维修
                            from 
                            (select 事件来源,count(事件来源) 数量
                            , 口径 from ({0})
                            T
                            group by 事件来源,口径
                            ) T2
                            group by 口径
                            order by convert(int, Substring(口径, 3, 4))", sql);
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取爆管事件统计信息失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                // Diameter DN0 is left out of the result.
                if (DBTool.ToString(row["口径"]) != "DN0")
                {
                    TubeEventByDN model = new TubeEventByDN();
                    model.Diameter = DBTool.ToString(row["口径"]);
                    model.HotlineSum = DBTool.ToInt(row["承诺服务"]);
                    model.LeakSum = DBTool.ToInt(row["检漏维修"]);
                    list.Add(model);
                }
            }
            statusCode = "0000"; errMsg = "";
            return list;
        }
        /// <summary>
        /// Pages asset-fault events from 故障上报事件表 with the acceptor and repair content from 维修执行工单表,
        /// reached through 工单流程状态表. An event can link to several work orders, so the joined rows
        /// are numbered per 事件编号 by 上报时间 and only number 1 is kept, one row per event.
        /// </summary>
        public List<DeviceFault> GetDeviceFaultList(int pageSize, int pageNum, string sortFields, string direction, string depart, 
            string eventState, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            List<DeviceFault> list = new List<DeviceFault>();
            string sql = @"select t1.事件编号,t1.事件名称,事件状态,上报人名称,上报人部门,保管地点,设备名称,故障问题,上报时间,t3.受理人,t3.受理时间,t3.维修内容
                                from 故障上报事件表 t1 left join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号
                                left join 维修执行工单表 t3 on t3.工单编号 = t2.工单编号
                                where 1=1";
            //检查部门不为空
            if (!string.IsNullOrWhiteSpace(depart))
            {
                sql += string.Format(" and t1.上报人部门 = '{0}'", EscapeSql(depart));
            }
            //事件状态不为空
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                // eventState may list several states separated by commas; each is escaped and
                // quoted into an IN list.
                sql += string.Format(" and t1.事件状态 in ({0}) ", String.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            //时间范围不为空
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                // Bounds are formatted yyyy-MM-dd here, so they do not depend on the culture's
                // date pattern.
                sql += string.Format(" and t1.上报时间 >= '{0}' and t1.上报时间 < '{1}' ", DBTool.ToDateString(from, "yyyy-MM-dd"), DBTool.ToDateString(to, "yyyy-MM-dd"));
            }
            sql = string.Format(@"Select * from (
                        select T.*,ROW_NUMBER() OVER(PARTITION BY 事件编号 ORDER BY 上报时间 asc) NUM
                        from({0}) T) T1 where T1.NUM = 1",sql);
            // The count runs on the de-duplicated text, so totalNum is the number of distinct
            // events.
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //需要分页
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int fromRow = pageSize * (pageNum - 1) + 1;
                int toRow = (pageSize * pageNum) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, fromRow, toRow, direction == "desc");
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取资产故障列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                DeviceFault model = new DeviceFault();
                model.EventCode = DBTool.ToString(row["事件编号"]);
                model.EventName = DBTool.ToString(row["事件名称"]);
                model.EventState = DBTool.ToString(row["事件状态"]);
                // Address is filled from the reporting department, not from a location column.
                model.Address = DBTool.ToString(row["上报人部门"]);
                // FaultDesc joins location, device name and problem with single spaces.
                model.FaultDesc = DBTool.ToString(row["保管地点"]) +" "+ DBTool.ToString(row["设备名称"]) + " " + DBTool.ToString(row["故障问题"]);
                model.ReportTime = DBTool.ToDateString(row["上报时间"]);
                model.Reporter = DBTool.ToString(row["上报人名称"]);
                model.DealTime = DBTool.ToDateString(row["受理时间"]);
                model.Dealer = DBTool.ToString(row["受理人"]);
                model.FeedbackInfo = DBTool.ToString(row["维修内容"]);
                list.Add(model);
            }
            statusCode = "0000"; errMsg = "";
            return list;
        }
        /// <summary>
        /// Same shape as GetDeviceFaultList for plant water-quality events: it joins the measures
        /// from 水厂水质事件工单表 and keeps one row per 事件编号; the department filter is a substring match on
        /// 上报站点.
        /// </summary>
        public List<WaterQuality> GetWaterQualityEventList(int pageSize, int pageNum, string sortFields, string direction, string depart,
            string eventState, string dateFrom, string dateTo, out int totalNum, out string statusCode, out string errMsg)
        {
            totalNum = 0;
            statusCode = "0000"; errMsg = "";
            List<WaterQuality> list = new List<WaterQuality>();
            string sql = @"select t1.事件编号,t1.事件名称,事件状态,上报人部门,异常情况,t1.发生原因,上报时间,上报人名称,t1.更新时间,t1.处理人,t3.解决措施 from dbo.水厂水质事件表 t1 left join 工单流程状态表 t2 on t1.事件编号 = t2.事件编号
                                left join 水厂水质事件工单表 t3 on t3.工单编号 = t2.工单编号
                                where 1=1";
            //检查部门不为空
            if (!string.IsNullOrWhiteSpace(depart))
            {
                sql += string.Format(" and t1.上报站点 like '%{0}%'", EscapeSql(depart));
            }
            //事件状态不为空
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and t1.事件状态 in ({0}) ", String.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            //时间范围不为空
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                sql += string.Format(" and t1.上报时间 >= '{0}' and t1.上报时间 < '{1}' ", DBTool.ToDateString(from, "yyyy-MM-dd"), DBTool.ToDateString(to, "yyyy-MM-dd"));
            }
            sql = string.Format(@"Select * from (
                        select T.*,ROW_NUMBER() OVER(PARTITION BY 事件编号 ORDER BY 上报时间 asc) NUM
                        from({0}) T) T1 where T1.NUM = 1", sql);
            totalNum = DatabaseHelper.Instance.GetRecordCount(sql, ref errMsg);
            //需要分页
            if (pageSize > 0 && pageNum > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                int fromRow = pageSize * (pageNum - 1) + 1;
                int toRow = (pageSize * pageNum) + 1;
                sql = DatabaseHelper.Instance.Oper.GetPagedQuerySql2(sql, sortFields, fromRow, toRow, direction == "desc");
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取水质事件列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                WaterQuality model = new WaterQuality();
                model.EventCode = DBTool.ToString(row["事件编号"]);
                model.EventName = DBTool.ToString(row["事件名称"]);
                model.EventState = DBTool.ToString(row["事件状态"]);
                model.Address = DBTool.ToString(row["上报人部门"]);
                // FaultDesc joins the abnormal condition and its cause with a space.
                model.FaultDesc = DBTool.ToString(row["异常情况"]) + " " + DBTool.ToString(row["发生原因"]);
                model.ReportTime = DBTool.ToDateString(row["上报时间"]);
                model.Reporter = DBTool.ToString(row["上报人名称"]);
                // DealTime comes from the event's 更新时间, its last update.
                model.DealTime = DBTool.ToDateString(row["更新时间"]);
                model.Dealer = DBTool.ToString(row["处理人"]);
                model.FeedbackInfo = DBTool.ToString(row["解决措施"]);
                list.Add(model);
            }
            statusCode = "0000"; errMsg = "";
            return list;
        }
        /// <summary>
        /// Lists asset faults from 资产报故表 without paging or joins, by department name (使用部门名称),
        /// comma-separated states and 报故时间 range. GetThreePatrolTotalList calls it with a factory
        /// name as the department and counts the result.
        /// </summary>
        public List<DeviceFault> GetDeviceFaultListWithoutPage(string depart, string eventState, string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";
            List<DeviceFault> list = new List<DeviceFault>();
            string sql = @"select * from dbo.资产报故表 where 1=1 ";
            //检查部门不为空
            if (!string.IsNullOrWhiteSpace(depart))
            {
                sql += string.Format(" and 使用部门名称 = '{0}'", EscapeSql(depart));
            }
            //事件状态不为空
            if (!string.IsNullOrWhiteSpace(eventState))
            {
                sql += string.Format(" and 事件状态 in ({0}) ", String.Join(",", eventState.Split(',').Select(a => string.Format("'{0}'", EscapeSql(a)))));
            }
            //时间范围不为空
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                // Bounds are formatted yyyy-MM-dd, with the usual exclusive next-midnight end.
                sql += string.Format(" and 报故时间 >= '{0}' and 报故时间 < '{1}' ", DBTool.ToDateString(from, "yyyy-MM-dd"), DBTool.ToDateString(to, "yyyy-MM-dd"));
            }
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取资产故障列表失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                DeviceFault model = new DeviceFault();
                model.EventCode = DBTool.ToString(row["事件编号"]);
                model.EventName = DBTool.ToString(row["事件名称"]);
                model.EventState = DBTool.ToString(row["事件状态"]);
                model.FaultDesc = DBTool.ToString(row["故障描述"]);
                model.ReportTime = DBTool.ToDateString(row["报故时间"]);
                model.Reporter = DBTool.ToString(row["报故人"]);
                model.DealTime = DBTool.ToDateString(row["处理时间"]);
                model.Dealer = DBTool.ToString(row["处理人"]);
                list.Add(model);
            }
            statusCode = "0000"; errMsg = "";
            return list;
        }

        /// <summary>
        /// Produces per-station leak counts over a required date range together with the same
        /// counts for today only. The SQL template has {0} and {1} placeholders and is formatted
        /// twice, once for the range and once for today to tomorrow; today's figures are merged
        /// into each range row by station.
        /// </summary>
        public List<LeakEventStatisticModel> GetLeakEventStatisticInfo(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";
            List<LeakEventStatisticModel> list = new List<LeakEventStatisticModel>();
            // Diameter buckets: DN15 to DN50 go to DN100, DN100 to DN300 to DN100_300, DN400 to
            // DN600 to DN300_600, and DN800 or DN1000 to DN600; any other value is in no bucket
            // but still in Total. The verified 口径_验证 wins over 口径 when present.
            string sql = @"select 上报站点,
                            count(case when DN in ('DN15','DN20','DN25','DN40','DN50') then 'DN100' end) DN100,
                            count(case when DN in ('DN100','DN150','DN200','DN300') then 'DN300' end) DN100_300,
                            count(case when DN in ('DN400','DN500','DN600') then 'DN600' end) DN300_600,
                            count(case when DN in ('DN800','DN1000') then 'DN1000' end) DN600,
                            COUNT(case when 事件类型 = '暗漏' then '暗漏' end) Leak_In,
                            COUNT(case when 事件类型 = '明漏' then '明漏' end) Leak_Out,
                            count(*) Total
                            from (
                            select 上报站点,事件类型,(CASE When 口径_验证 is null then 口径 else 口径_验证 end) DN from dbo.检漏维修事件表
                            where 上报时间 between '{0}' and '{1}'
                            ) T
                            group by 上报站点";
            var sql_1 = "";
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                sql_1 = string.Format(sql, DBTool.ToDateString(from, "yyyy-MM-dd"), DBTool.ToDateString(to, "yyyy-MM-dd"));
            }
            else
            {
                statusCode = "4001";
                errMsg = "请保证时间参数传递完整";
                return null;
            }
            // Both queries share errMsg, so a failure in either one makes the test below return
            // null.
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql_1, ref errMsg);
            //获取今日数据信息
            var today = DBTool.ToDateString(DateTime.Now, "yyyy-MM-dd");
            var nextday = DBTool.ToDateString(DateTime.Now.AddDays(1), "yyyy-MM-dd");
            var today_table = DatabaseHelper.Instance.ExecuteDataTable(string.Format(sql, today, nextday), ref errMsg);
            if (table == null || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：获取检漏事件统计信息失败，可能需要更新数据库，请联系DBA";
                return null;
            }
            foreach (DataRow row in table.Rows)
            {
                LeakEventStatisticModel model = new LeakEventStatisticModel();
                // Commas and then periods are stripped from the ends of the station name for
                // display; the match with today's rows below uses the untrimmed name.
                model.ReprotStation = DBTool.ToString(row["上报站点"]).Trim(',').Trim('.');
                model.DN100 = DBTool.ToInt(row["DN100"]);
                model.DN100_300 = DBTool.ToInt(row["DN100_300"]);
                model.DN300_600 = DBTool.ToInt(row["DN300_600"]);
                model.DN600 = DBTool.ToInt(row["DN600"]);
                model.Leak_In = DBTool.ToInt(row["Leak_In"]);
                model.Leak_Out = DBTool.ToInt(row["Leak_Out"]);
                model.Total = DBTool.ToInt(row["Total"]);

                // A station with no report today keeps the model's default Today_ values.
                foreach (DataRow row2 in today_table.Rows)
                {
                    if (DBTool.ToString(row["上报站点"]) == DBTool.ToString(row2["上报站点"]))
                    {
                        model.Today_DN100 = DBTool.ToInt(row2["DN100"]);
                        model.Today_DN100_300 = DBTool.ToInt(row2["DN100_300"]);
                        model.Today_DN300_600 = DBTool.ToInt(row2["DN300_600"]);
                        model.Today_DN600 = DBTool.ToInt(row2["DN600"]);
                        model.Today_Leak_In = DBTool.ToInt(row2["Leak_In"]);
                        model.Today_Leak_Out = DBTool.ToInt(row2["Leak_Out"]);
                        model.Today_Total = DBTool.ToInt(row2["Total"]);
                    }
                }
                list.Add(model);
            }
            statusCode = "0000"; errMsg = "";
            return list;
        }
        /// <summary>
        /// Returns, for each station that reported leaks in the given month, one count per day of
        /// that month. Per station it builds a single select with one COUNT column per day, aliased
        /// with that day's yyyy-MM-dd, and reads the columns back in order as TimeData entries.
        /// </summary>
        public List<LeakEventMonthModel> GetLeakEventMonthInfo(int year, int month, out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";
            // The month start is kept as text of the form year-month-1 and parsed by
            // Convert.ToDateTime for every column.
            string dateFrom = year + "-" + month + "-1";
            int dayCount = DateTime.DaysInMonth(year,month);
            List<LeakEventMonthModel> result = new List<LeakEventMonthModel>();
            string sql = string.Format(@"select 上报站点 from dbo.检漏维修事件表 
                            where Year(上报时间) = {0} and MONTH(上报时间) = {1}
                            group by 上报站点",year,month);
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || table.Rows.Count < 1 || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：无法查询到数据";
                return null;
            }
            List<string> stationList = new List<string>();
            foreach (DataRow row in table.Rows)
            {
                stationList.Add(DBTool.ToString(row["上报站点"]));
            }
            foreach (string station in stationList)
            {
                LeakEventMonthModel stationModel = new LeakEventMonthModel();
                stationModel.ReporterStation = station.Trim(',').Trim('.');
                var sql_1 = "select";
                // Worked example: in a 30-day month i runs from 0 to 29, and the column for day i
                // counts reports between midnight of that day and midnight of the next; the last
                // column omits the trailing comma so the select list stays valid.
                for (int i = 0; i < dayCount; i++)
                {
                    //[{ 日期: '1',数量: 10}]
                    if (i == dayCount - 1)
                    {
                        sql_1 += string.Format(" COUNT(case when 上报时间 between '{0}' and '{1}' then 'n' end) '{0}'", DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddDays(i), "yyyy-MM-dd"), DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddDays(i + 1), "yyyy-MM-dd"));
                    }
                    else
                    {
                        sql_1 += string.Format(" COUNT(case when 上报时间 between '{0}' and '{1}' then 'n' end) '{0}',", DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddDays(i), "yyyy-MM-dd"), DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddDays(i + 1), "yyyy-MM-dd"));
                    }
                }
                // No date condition is needed in the where clause, since each CASE only counts its
                // own day.
                sql_1 += string.Format(" from dbo.检漏维修事件表 where 上报站点 = '{0}'", EscapeSql(station));
                DataTable t = DatabaseHelper.Instance.ExecuteDataTable(sql_1, ref errMsg);
                if (t == null || t.Rows.Count < 1 || errMsg != "")
                {
                    // A failure on any station drops the results of the stations already
                    // processed.
                    statusCode = "1004";
                    errMsg = "EX1004：无法查询到数据";
                    return null;
                }
                for (int i = 0; i < t.Columns.Count; i++)
                {
                    TimeData m = new TimeData();
                    // m.Date comes from the column, whose name is the yyyy-MM-dd alias.
                    m.Date = DBTool.ToString(t.Columns[i]);
                    m.Value = DBTool.ToInt(t.Rows[0][i]);
                    stationModel.data.Add(m);
                }
                result.Add(stationModel);
            }
            statusCode = "0000"; errMsg = "";
            return result;
        }
        /// <summary>
        /// Counts repair events per reporting station in three categories: construction damage
        /// (第三方破坏), other leak-repair content (自检) and hotline bursts (爆管 in HOTXX_10). Three
        /// grouped queries run in turn, their station names are merged in first-seen order, and
        /// each station's row takes the count from every query where it appears.
        /// </summary>
        public List<RepairEventStatisticModel> GetRepairEventStatisticInfo(string dateFrom, string dateTo, out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";
            string sql_1 = "select '第三方破坏' 类型,上报站点,COUNT(*) 数量 from [dbo].[检漏维修事件表] WHERE 事件内容 = '施工损坏' and 上报时间 between '{0}' and '{1}' group by 上报站点";
            string sql_2 = "select '自检' 类型,上报站点,COUNT(*) 数量 from [dbo].[检漏维修事件表] WHERE 事件内容 <> '施工损坏' and 上报时间 between '{0}' and '{1}' group by 上报站点";
            string sql_3 = "select '爆管' 类型,上报站点,COUNT(*) 数量 from [dbo].[热线上报事件表] WHERE HOTXX_10 = '爆管' and 上报时间 between '{0}' and '{1}' group by 上报站点";
            List<RepairEventStatisticModel> list = new List<RepairEventStatisticModel>();
            if (!string.IsNullOrWhiteSpace(dateFrom) && !string.IsNullOrWhiteSpace(dateTo))
            {
                DateTime from = DateTime.Now, to = DateTime.Now;
                DateTime.TryParse(dateFrom, out from);
                DateTime.TryParse(dateTo, out to);
                to = to.AddDays(1);
                // The same yyyy-MM-dd bounds fill all three templates, so the categories cover one
                // identical period.
                sql_1 = string.Format(sql_1, DBTool.ToDateString(from, "yyyy-MM-dd"), DBTool.ToDateString(to, "yyyy-MM-dd"));
                sql_2 = string.Format(sql_2, DBTool.ToDateString(from, "yyyy-MM-dd"), DBTool.ToDateString(to, "yyyy-MM-dd"));
                sql_3 = string.Format(sql_3, DBTool.ToDateString(from, "yyyy-MM-dd"), DBTool.ToDateString(to, "yyyy-MM-dd"));
            }
            else
            {
                statusCode = "4001";
                errMsg = "请保证时间参数传递完整";
                return null;
            }
            DataTable table1 = DatabaseHelper.Instance.ExecuteDataTable(sql_1, ref errMsg);
            // Only errMsg is tested; the database message stays in errMsg alongside statusCode
            // "4001".
            if(errMsg != "")
            {
                statusCode = "4001";
                return null;
            }
            DataTable table2 = DatabaseHelper.Instance.ExecuteDataTable(sql_2, ref errMsg);
            if (errMsg != "")
            {
                statusCode = "4001";
                return null;
            }
            DataTable table3 = DatabaseHelper.Instance.ExecuteDataTable(sql_3, ref errMsg);
            if (errMsg != "")
            {
                statusCode = "4001";
                return null;
            }
            //table1,table2,table3结果集组装
            List<string> stationList = new List<string>();
            // Blank station names are skipped; later tables add only stations not listed yet.
            foreach (DataRow row in table1.Rows)
            {
                if (row["上报站点"].ToString() != "")
                {
                    stationList.Add(row["上报站点"].ToString());
                }
            }
            foreach (DataRow row in table2.Rows)
            {
                if (row["上报站点"].ToString() != "" && !stationList.Contains(row["上报站点"].ToString()))
                {
                    stationList.Add(row["上报站点"].ToString());
                }
            }
            foreach (DataRow row in table3.Rows)
            {
                if (row["上报站点"].ToString() != "" && !stationList.Contains(row["上报站点"].ToString()))
                {
                    stationList.Add(row["上报站点"].ToString());
                }
            }
            foreach (string station in stationList)
            {
                RepairEventStatisticModel model = new RepairEventStatisticModel();
                model.ReprotStation = station.Trim(',').Trim('.');
                // A station missing from one query keeps the model's default for that category.
                foreach (DataRow row in table1.Rows)
                {
                    if (row["上报站点"].ToString() == station)
                    {
                        model.ThirdParty = DBTool.ToInt(row["数量"]);
                    }
                }
                foreach (DataRow row in table2.Rows)
                {
                    if (row["上报站点"].ToString() == station)
                    {
                        model.SelfCheck = DBTool.ToInt(row["数量"]);
                    }
                }
                foreach (DataRow row in table3.Rows)
                {
                    if (row["上报站点"].ToString() == station)
                    {
                        model.Squib = DBTool.ToInt(row["数量"]);
                    }
                }
                list.Add(model);
            }

            statusCode = "0000"; errMsg = "";
            return list;
        }
        /// <summary>
        /// Day-by-day counts for the three repair categories of GetRepairEventStatisticInfo,
        /// combined into one figure per day and station, built with the same per-day COUNT columns
        /// as GetLeakEventMonthInfo over a union of the three sources.
        /// </summary>
        public List<LeakEventMonthModel> GetRepairEventMonthInfo(int year, int month, out string statusCode, out string errMsg)
        {
            statusCode = "0000"; errMsg = "";
            string dateFrom = year + "-" + month + "-1";
            int dayCount = DateTime.DaysInMonth(year, month);
            List<LeakEventMonthModel> result = new List<LeakEventMonthModel>();
            string sql = string.Format(@"select 上报站点 from (
                                 select '第三方破坏' 类型,上报站点,上报时间 from 检漏维修事件表 where 事件内容 = '施工损坏'
                                 union all
                                 select '自检' 类型,上报站点,上报时间 from 检漏维修事件表 where 事件内容 <> '施工损坏'
                                 union all
                                 SELECT '爆管' 类型,上报站点,上报时间 FROM 热线上报事件表 WHERE HOTXX_10 = '爆管') T 
                                where Year(上报时间) = {0} and MONTH(上报时间) = {1}
                                group by 上报站点", year, month);
            DataTable table = DatabaseHelper.Instance.ExecuteDataTable(sql, ref errMsg);
            if (table == null || table.Rows.Count < 1 || errMsg != "")
            {
                statusCode = "1004";
                errMsg = "EX1004：无法查询到数据";
                return null;
            }
            List<string> stationList = new List<string>();
            foreach (DataRow row in table.Rows)
            {
                stationList.Add(DBTool.ToString(row["上报站点"]));
            }
            foreach (string station in stationList)
            {
                LeakEventMonthModel stationModel = new LeakEventMonthModel();
                stationModel.ReporterStation = station.Trim(',').Trim('.');
                var sql_1 = "select";
                for (int i = 0; i < dayCount; i++)
                {
                    //[{ 日期: '1',数量: 10}]
                    if (i == dayCount - 1)
                    {
                        sql_1 += string.Format(" COUNT(case when 上报时间 between '{0}' and '{1}' then 'n' end) '{0}'", DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddDays(i), "yyyy-MM-dd"), DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddDays(i + 1), "yyyy-MM-dd"));
                    }
                    else
                    {
                        sql_1 += string.Format(" COUNT(case when 上报时间 between '{0}' and '{1}' then 'n' end) '{0}',", DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddDays(i), "yyyy-MM-dd"), DBTool.ToDateString(Convert.ToDateTime(dateFrom).AddDays(i + 1), "yyyy-MM-dd"));
                    }
                }
                // The union is repeated here, so a category change has to be made both in this
                // text and in the station query above.
                sql_1 += string.Format(@" from (select '第三方破坏' 类型,上报站点,上报时间 from 检漏维修事件表 where 事件内容 = '施工损坏'
                                 union all
                                 select '自检' 类型,上报站点,上报时间 from 检漏维修事件表 where 事件内容 <> '施工损坏'
                                 union all
                                 SELECT '爆管' 类型,上报站点,上报时间 FROM 热线上报事件表 WHERE HOTXX_10 = '爆管') T where 上报站点 = '{0}'", EscapeSql(station));
                DataTable t = DatabaseHelper.Instance.ExecuteDataTable(sql_1, ref errMsg);
                if (t == null || t.Rows.Count < 1 || errMsg != "")
                {
                    statusCode = "1004";
                    errMsg = "EX1004：无法查询到数据";
                    return null;
                }
                for (int i = 0; i < t.Columns.Count; i++)
                {
                    TimeData m = new TimeData();
                    m.Date = DBTool.ToString(t.Columns[i]);
                    m.Value = DBTool.ToInt(t.Rows[0][i]);
                    stationModel.data.Add(m);
                }
                result.Add(stationModel);
            }
            statusCode = "0000"; errMsg = "";
            return result;
        }
        /// <summary>
        /// Batch-moves repair work orders in two phases: cases at activity 维修确认 held by one fixed
        /// handler are handed over, then cases at 维修反馈 held by another fixed handler are finished
        /// and their events in 故障上报事件表 closed. Each loop stops at its first failure, but the second
        /// loop runs regardless of the first.
        /// </summary>
        public void CloseWork_ZS(out string errMsg, out string statusCode)
        {
            errMsg = "";
            statusCode = "0000";
            // The handler name is fixed in both queries, so cases held by other handlers are never
            // touched.
            string sql_1 = string.Format(@"select flow.ID0,flow.案件编号,status.事件编号,flow.流程名称,flow.活动名称 from FLOWDOINGCASE  flow 
                                        left join 工单流程状态表 status on status.工单编号 = flow.案件编号
                                        where flow.活动名称 = '维修确认' and 承办人 = '王明' ");
            string sql_2 = string.Format(@"select flow.ID0,flow.案件编号,status.事件编号,flow.流程名称,flow.活动名称 from FLOWDOINGCASE  flow 
                                        left join 工单流程状态表 status on status.工单编号 = flow.案件编号
                                        where flow.活动名称 = '维修反馈' and 承办人 = '刘强' ");
            var t_1 = DatabaseHelper.Instance.ExecuteDataTable(sql_1, ref errMsg);
            foreach (DataRow row in t_1.Rows)
            {
                FlowInfoPostParam p = new FlowInfoPostParam();
                p.caseInfo.Direction = 1;
                p.caseInfo.UserID = 292;
                // ID0 of the doing-case row is passed as StepID, tying the handover to that
                // current step; the user and undertaker are fixed values.
                p.caseInfo.StepID = DBTool.ToInt(row["ID0"]);
                p.caseInfo.CaseNo = DBTool.ToString(row["案件编号"]);
                p.caseInfo.Undertakeman = "201/241";

                //移交操作
                if (FlowMethod.WorkFlowHandover(p, out statusCode, out errMsg, "维修执行工单表", null) == 0)
                {
                    errMsg = "IDO为" + DBTool.ToInt(row["ID0"]) + "工单编号为：" + p.caseInfo.CaseNo + "的工单移交到维修反馈节点失败：" + errMsg;
                    statusCode = "1006";
                    break;
                }
            }
            // Runs even after the first loop broke; the finish calls below overwrite statusCode
            // and errMsg, so a handover failure message can be replaced by a later result.
            var t_2 = DatabaseHelper.Instance.ExecuteDataTable(sql_2, ref errMsg);
            foreach (DataRow row in t_2.Rows)
            {
                FlowInfoPostParam p = new FlowInfoPostParam();
                p.caseInfo.FlowName = "报故维修";
                p.caseInfo.CaseNo = DBTool.ToString(row["案件编号"]);
                p.caseInfo.StepID = DBTool.ToInt(row["ID0"]);
                p.caseInfo.UserID = 241;

                p.caseInfo.EventCode = DBTool.ToString(row["事件编号"]);
                // CloseEvent 1 together with EventCode and EventMainTable marks the linked event
                // for closing in the same finish call.
                p.caseInfo.CloseEvent = 1;//结束事件
                p.caseInfo.EventMainTable = "故障上报事件表";
                p.caseInfo.NodeName = DBTool.ToString(row["活动名称"]);
                //结束操作
                if (FlowMethod.WorkFlowFinish(p, out statusCode, out errMsg, "维修执行工单表", null) == 0)
                {
                    errMsg = "IDO为" + DBTool.ToInt(row["ID0"]) + "的工单关闭失败：" + errMsg;
                    statusCode = "1007";
                    break;
                }
            }
        }
        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' literal, turning O'Brien
        /// into O''Brien. Null stays null, which string.Format renders as empty text.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }

}
