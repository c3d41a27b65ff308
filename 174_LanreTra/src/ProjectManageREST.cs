/*
 * Serves the project, feedback, event and statistics queries over web HTTP by relaying to
 * ProjectManageOper and wrapping its answer. Every operation creates a new ProjectManageOper, so
 * requests share no state and need no set-up call. Paged operations turn the page size and index
 * from text into numbers and report the total row count and the index they used. Unpaged ones fill
 * only the rows and status. Two operations instead run SQL themselves through
 * Robot.DatabaseHelper: one rebuilds a month's feedback cache from the live month query, and one
 * lists records that lack a picture. The cached month read is only as current as the last refresh
 * for that plant and month.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.ServiceModel.Web;
using CityServer.Lawer;
using TelnoDex;

namespace LanreTra
{
    /// <summary>
    /// The service of 174's contract IProjectManageREST, which no file held: each operation hands its values to ProjectManageOper's
    /// method of its name (the page's size and index as numbers) and answers its rows, count and status as the other services of the
    /// case manager do. The operations whose work ProjectManageOper does not hold, and nothing else in the tree shows, answer 501.
    /// </summary>
    public class ProjectManageREST : IProjectManageREST
    {
        /// <summary>
        /// The one place that builds the 501 fault. Callers throw what it returns, so their
        /// declared result types are never produced. A WebFaultException makes the WCF web host
        /// answer with that HTTP status instead of a serialized body.
        /// </summary>
        private static WebFaultException Pending()
        {
            return new WebFaultException(HttpStatusCode.NotImplemented);
        }

        /// <summary>
        /// Answers a fixed text without touching ProjectManageOper or the database, so it shows the
        /// service is reachable even when no query would work.
        /// </summary>
        public string test()
        {
            return "success";
        }

        /// <summary>
        /// The shape shared by every paged operation below: parse both page values, call the
        /// ProjectManageOper method of the same name with the parsed numbers and the raw filter
        /// text, then copy its rows, total count and status into one Results. Filters such as dates
        /// are passed on as text unchecked, so their format is left to ProjectManageOper.
        /// </summary>
        public Results<ReplyFormModel> GetReplyFormWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userID, string projectType, string projectInfo, string dateFrom, string dateTo)
        {
            int pageSize_ = 0;
            // TryParse's return value is ignored, and a failed parse sets the out value to 0. A
            // size of "20" goes on as 20, while null, empty or "abc" goes on as 0 with no error
            // status; ProjectManageOper decides what a zero size or index means.
            int.TryParse(pageSize, out pageSize_);
            int pageIndex_ = 0;
            int.TryParse(pageIndex, out pageIndex_);
            // These are out targets, so the language makes ProjectManageOper assign all three
            // before it returns, and they can be read below without initial values.
            int totalNum;
            string statusCode;
            string errMsg;
            Results<ReplyFormModel> result = new Results<ReplyFormModel>();
            // The returned list replaces whatever getMe held from construction, so the answer
            // carries exactly ProjectManageOper's rows, or a null list if it returns one.
            result.getMe = new ProjectManageOper().GetReplyFormWithPaging(pageSize_, pageIndex_, sortFields, direction, userID, projectType, projectInfo, dateFrom, dateTo, out totalNum, out statusCode, out errMsg);
            result.totalRcdNum = totalNum;
            // This echoes the parsed index, not a value from the query: a request with pageIndex
            // "x" reports currentPageIndex 0.
            result.currentPageIndex = pageIndex_;
            // The say member is written through without being created here, so this relies on a
            // new Results already holding one. Code and message go out exactly as
            // ProjectManageOper set them.
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Same steps as GetReplyFormWithPaging, but without a user filter; type, info and the date
        /// range are forwarded as text.
        /// </summary>
        public Results<ProjectPlanModel> GetProjectPlanWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string projectType, string projectInfo, string dateFrom, string dateTo)
        {
            int pageSize_ = 0;
            int.TryParse(pageSize, out pageSize_);
            int pageIndex_ = 0;
            int.TryParse(pageIndex, out pageIndex_);
            int totalNum;
            string statusCode;
            string errMsg;
            Results<ProjectPlanModel> result = new Results<ProjectPlanModel>();
            result.getMe = new ProjectManageOper().GetProjectPlanWithPaging(pageSize_, pageIndex_, sortFields, direction, projectType, projectInfo, dateFrom, dateTo, out totalNum, out statusCode, out errMsg);
            result.totalRcdNum = totalNum;
            result.currentPageIndex = pageIndex_;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Adds the isBig flag to the user, type, info and date filters. The flag is forwarded as
        /// text, not parsed here.
        /// </summary>
        public Results<ProjectInfoModel> GetProjectInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userId, string projectType, string isBig, string projectInfo, string dateFrom, string dateTo)
        {
            int pageSize_ = 0;
            int.TryParse(pageSize, out pageSize_);
            int pageIndex_ = 0;
            int.TryParse(pageIndex, out pageIndex_);
            int totalNum;
            string statusCode;
            string errMsg;
            Results<ProjectInfoModel> result = new Results<ProjectInfoModel>();
            result.getMe = new ProjectManageOper().GetProjectInfoWithPaging(pageSize_, pageIndex_, sortFields, direction, userId, projectType, isBig, projectInfo, dateFrom, dateTo, out totalNum, out statusCode, out errMsg);
            result.totalRcdNum = totalNum;
            result.currentPageIndex = pageIndex_;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Same parameters and row type as GetProjectInfoWithPaging, but it calls
        /// ProjectManageOper.GetProjectInfoForLogWithPaging, so the two differ only in what that
        /// method selects.
        /// </summary>
        public Results<ProjectInfoModel> GetProjectInfoForLogWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userId, string projectType, string isBig, string projectInfo, string dateFrom, string dateTo)
        {
            int pageSize_ = 0;
            int.TryParse(pageSize, out pageSize_);
            int pageIndex_ = 0;
            int.TryParse(pageIndex, out pageIndex_);
            int totalNum;
            string statusCode;
            string errMsg;
            Results<ProjectInfoModel> result = new Results<ProjectInfoModel>();
            result.getMe = new ProjectManageOper().GetProjectInfoForLogWithPaging(pageSize_, pageIndex_, sortFields, direction, userId, projectType, isBig, projectInfo, dateFrom, dateTo, out totalNum, out statusCode, out errMsg);
            result.totalRcdNum = totalNum;
            result.currentPageIndex = pageIndex_;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Payment rows are filtered by case number, pay type and pay text only; this operation has
        /// no date range.
        /// </summary>
        public Results<PaymentModel> GetPaymentInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string caseNo, string payType, string payInfo)
        {
            int pageSize_ = 0;
            int.TryParse(pageSize, out pageSize_);
            int pageIndex_ = 0;
            int.TryParse(pageIndex, out pageIndex_);
            int totalNum;
            string statusCode;
            string errMsg;
            Results<PaymentModel> result = new Results<PaymentModel>();
            result.getMe = new ProjectManageOper().GetPaymentInfoWithPaging(pageSize_, pageIndex_, sortFields, direction, caseNo, payType, payInfo, out totalNum, out statusCode, out errMsg);
            result.totalRcdNum = totalNum;
            result.currentPageIndex = pageIndex_;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Device payment rows are filtered only by caseNo, with the usual paging and sorting.
        /// </summary>
        public Results<DevicePaymentModel> GetDevicePaymentInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string caseNo)
        {
            int pageSize_ = 0;
            int.TryParse(pageSize, out pageSize_);
            int pageIndex_ = 0;
            int.TryParse(pageIndex, out pageIndex_);
            int totalNum;
            string statusCode;
            string errMsg;
            Results<DevicePaymentModel> result = new Results<DevicePaymentModel>();
            result.getMe = new ProjectManageOper().GetDevicePaymentInfoWithPaging(pageSize_, pageIndex_, sortFields, direction, caseNo, out totalNum, out statusCode, out errMsg);
            result.totalRcdNum = totalNum;
            result.currentPageIndex = pageIndex_;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Returns ProjectManageOper's string directly, without a Results wrapper, so this answer
        /// has no statusCode or errMsg for a caller to check.
        /// </summary>
        public string GetDevicePaymentProgress(string caseNo)
        {
            return new ProjectManageOper().GetDevicePaymentProgress(caseNo);
        }

        /// <summary>
        /// History rows are paged by project type and info text, with no user or date filter.
        /// </summary>
        public Results<ProjectHistoryModel> GetProjectHistoryInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string projectType, string projectInfo)
        {
            int pageSize_ = 0;
            int.TryParse(pageSize, out pageSize_);
            int pageIndex_ = 0;
            int.TryParse(pageIndex, out pageIndex_);
            int totalNum;
            string statusCode;
            string errMsg;
            Results<ProjectHistoryModel> result = new Results<ProjectHistoryModel>();
            result.getMe = new ProjectManageOper().GetProjectHistoryInfoWithPaging(pageSize_, pageIndex_, sortFields, direction, projectType, projectInfo, out totalNum, out statusCode, out errMsg);
            result.totalRcdNum = totalNum;
            result.currentPageIndex = pageIndex_;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Report-log rows for one case, narrowed by the date range text.
        /// </summary>
        public Results<ReportLogModel> GetReportLogInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string caseNo, string dateFrom, string dateTo)
        {
            int pageSize_ = 0;
            int.TryParse(pageSize, out pageSize_);
            int pageIndex_ = 0;
            int.TryParse(pageIndex, out pageIndex_);
            int totalNum;
            string statusCode;
            string errMsg;
            Results<ReportLogModel> result = new Results<ReportLogModel>();
            result.getMe = new ProjectManageOper().GetReportLogInfoWithPaging(pageSize_, pageIndex_, sortFields, direction, caseNo, dateFrom, dateTo, out totalNum, out statusCode, out errMsg);
            result.totalRcdNum = totalNum;
            result.currentPageIndex = pageIndex_;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Paged like the others, filtered by info text and a date range only.
        /// </summary>
        public Results<OddProjectModel> GetOddProjectInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string projectInfo, string dateFrom, string dateTo)
        {
            int pageSize_ = 0;
            int.TryParse(pageSize, out pageSize_);
            int pageIndex_ = 0;
            int.TryParse(pageIndex, out pageIndex_);
            int totalNum;
            string statusCode;
            string errMsg;
            Results<OddProjectModel> result = new Results<OddProjectModel>();
            result.getMe = new ProjectManageOper().GetOddProjectInfoWithPaging(pageSize_, pageIndex_, sortFields, direction, projectInfo, dateFrom, dateTo, out totalNum, out statusCode, out errMsg);
            result.totalRcdNum = totalNum;
            result.currentPageIndex = pageIndex_;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Unlike the paged methods, this one adds a single value to getMe instead of replacing the
        /// list, so it relies on a new Results&lt;int&gt; already holding an empty list. The
        /// answer's list then has exactly one element, and totalRcdNum and currentPageIndex are
        /// left at Results' defaults.
        /// </summary>
        public Results<int> UpdateGISState(string id)
        {
            string statusCode;
            string errMsg;
            Results<int> result = new Results<int>();
            // The id is passed on as text; what the returned int counts or flags is decided by
            // ProjectManageOper.UpdateGISState.
            result.getMe.Add(new ProjectManageOper().UpdateGISState(id, out statusCode, out errMsg));
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Progress rows for one case within a date range, with the usual parsed page values.
        /// </summary>
        public Results<ProgressInfoModel> GetProgressInfoWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string caseNo, string dateFrom, string dateTo)
        {
            int pageSize_ = 0;
            int.TryParse(pageSize, out pageSize_);
            int pageIndex_ = 0;
            int.TryParse(pageIndex, out pageIndex_);
            int totalNum;
            string statusCode;
            string errMsg;
            Results<ProgressInfoModel> result = new Results<ProgressInfoModel>();
            result.getMe = new ProjectManageOper().GetProgressInfoWithPaging(pageSize_, pageIndex_, sortFields, direction, caseNo, dateFrom, dateTo, out totalNum, out statusCode, out errMsg);
            result.totalRcdNum = totalNum;
            result.currentPageIndex = pageIndex_;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Overview rows take the same user, type, info and date filters as GetReplyFormWithPaging,
        /// with its own row type.
        /// </summary>
        public Results<ProjectOverviewModel> GetProjectOverviewWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string userId, string projectType, string projectInfo, string dateFrom, string dateTo)
        {
            int pageSize_ = 0;
            int.TryParse(pageSize, out pageSize_);
            int pageIndex_ = 0;
            int.TryParse(pageIndex, out pageIndex_);
            int totalNum;
            string statusCode;
            string errMsg;
            Results<ProjectOverviewModel> result = new Results<ProjectOverviewModel>();
            result.getMe = new ProjectManageOper().GetProjectOverviewWithPaging(pageSize_, pageIndex_, sortFields, direction, userId, projectType, projectInfo, dateFrom, dateTo, out totalNum, out statusCode, out errMsg);
            result.totalRcdNum = totalNum;
            result.currentPageIndex = pageIndex_;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Like UpdateGISState, this adds one item to getMe: the single progress string
        /// ProjectManageOper returns for the case number.
        /// </summary>
        public Results<String> GetProgressByCaseNO(String caseno)
        {
            string statusCode;
            string errMsg;
            Results<String> result = new Results<String>();
            result.getMe.Add(new ProjectManageOper().GetProgressByCaseNO(caseno, out statusCode, out errMsg));
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// From here to ExportPatrolScene, each operation throws before reading any argument, so
        /// every call answers 501 whatever its input.
        /// </summary>
        public Results<HotlineModel> GetOnlineTrackWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string eventInfo, string userName, string followState)
        {
            throw Pending();
        }

        /// <summary>
        /// Even this Status-returning operation throws rather than returning a Status, so a caller
        /// sees the HTTP status, not a statusCode.
        /// </summary>
        public Status ReportFollowInfo(InfoFollowModel item)
        {
            throw Pending();
        }

        public Results<InfoFollowModel> GetInfoFollowWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string eventCode)
        {
            throw Pending();
        }

        /// <summary>
        /// The leak-task, patrol-scene and rate operations that follow share this behaviour; none
        /// of them touches ProjectManageOper or the database.
        /// </summary>
        public Results<LeakTaskFinishModel> GetLeakTaskFinishInfo(string dateFrom, string dateTo, string depart, string timeFieldType)
        {
            throw Pending();
        }

        public Results<PatrolSceneModel> GetPatrolScene(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo, string depart)
        {
            throw Pending();
        }

        public Results<string> QueryLeakTaskDepart()
        {
            throw Pending();
        }

        public Results<CompletionRateModel> GetMonthlyCompletionRate(string year)
        {
            throw Pending();
        }

        public Results<CompletionRateModel> GetCompletionRate(string year, string month)
        {
            throw Pending();
        }

        /// <summary>
        /// GetExcel also throws, so its year, month and type values are never checked.
        /// </summary>
        public Results<string> GetExcel(string year, string month, string type)
        {
            throw Pending();
        }

        public Results<LeakSelfReportRateModel> LeakSelfReportRate(string dateFrom, string dateTo)
        {
            throw Pending();
        }

        public Results<LeakSelfReportRateModel> RushRepairTimelyRate(string dateFrom, string dateTo)
        {
            throw Pending();
        }

        public Results<PatrolSceneModel> ExportPatrolScene(string dateFrom, string dateTo, string depart)
        {
            throw Pending();
        }

        /// <summary>
        /// Adds dealStation and isBigProject to the project filters; both are forwarded as text,
        /// and the rows use the same model as GetProjectInfoWithPaging.
        /// </summary>
        public Results<ProjectInfoModel> GetProjectForFlexWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string projectType, string dealStation, string projectInfo, string isBigProject, string dateFrom, string dateTo)
        {
            int pageSize_ = 0;
            int.TryParse(pageSize, out pageSize_);
            int pageIndex_ = 0;
            int.TryParse(pageIndex, out pageIndex_);
            int totalNum;
            string statusCode;
            string errMsg;
            Results<ProjectInfoModel> result = new Results<ProjectInfoModel>();
            result.getMe = new ProjectManageOper().GetProjectForFlexWithPaging(pageSize_, pageIndex_, sortFields, direction, projectType, dealStation, projectInfo, isBigProject, dateFrom, dateTo, out totalNum, out statusCode, out errMsg);
            result.totalRcdNum = totalNum;
            result.currentPageIndex = pageIndex_;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Unpaged, so only getMe and say are filled; totalRcdNum and currentPageIndex keep
        /// whatever a new Results holds.
        /// </summary>
        public Results<ProjectTypeNum> GetProjectTypeNum(string dealStation, string projectType, string projectInfo, string dateFrom, string dateTo)
        {
            string statusCode;
            string errMsg;
            Results<ProjectTypeNum> result = new Results<ProjectTypeNum>();
            result.getMe = new ProjectManageOper().GetProjectTypeNum(dealStation, projectType, projectInfo, dateFrom, dateTo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Feedback rows for one factory name over a date range, unpaged.
        /// </summary>
        public Results<FeedbackModel> GetFeedbackResultList(string factoryName, string dateFrom, string dateTo)
        {
            string statusCode;
            string errMsg;
            Results<FeedbackModel> result = new Results<FeedbackModel>();
            result.getMe = new ProjectManageOper().GetFeedbackResultList(factoryName, dateFrom, dateTo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Takes no filter at all; only the rows and the two status outputs come back.
        /// </summary>
        public Results<ThreePatrolTotal> GetThreePatrolTotalList()
        {
            string statusCode;
            string errMsg;
            Results<ThreePatrolTotal> result = new Results<ThreePatrolTotal>();
            result.getMe = new ProjectManageOper().GetThreePatrolTotalList(out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Day results for one factory, with no date arguments.
        /// </summary>
        public Results<FeedbackDayModel> GetFeedbackDayResultList(string factoryName)
        {
            string statusCode;
            string errMsg;
            Results<FeedbackDayModel> result = new Results<FeedbackDayModel>();
            result.getMe = new ProjectManageOper().GetFeedbackDayResultList(factoryName, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Per-factory day results over a date range. The model type differs from
        /// GetFeedbackDayResultList, though the status handling is the same.
        /// </summary>
        public Results<FeedbackFactoryDayModel> GetFeedbackFactoryDayResultList(string factoryName, string dateFrom, string dateTo)
        {
            string statusCode;
            string errMsg;
            Results<FeedbackFactoryDayModel> result = new Results<FeedbackFactoryDayModel>();
            result.getMe = new ProjectManageOper().GetFeedbackFactoryDayResultList(factoryName, dateFrom, dateTo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Computes the month live. UpdateFeedbackMonthCacheData calls this same ProjectManageOper
        /// method, so the cache holds this answer as of the last refresh.
        /// </summary>
        public Results<FeedbackDayModel> GetFeedbackMonthResultList(string factoryName, string year, string month)
        {
            string statusCode;
            string errMsg;
            Results<FeedbackDayModel> result = new Results<FeedbackDayModel>();
            result.getMe = new ProjectManageOper().GetFeedbackMonthResultList(factoryName, year, month, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// The month's cache that GetFeedbackMonthResultListNew reads (班组巡查统计分析缓存表): the plant's rows of the month
        /// replaced by the shifts GetFeedbackMonthResultList finds, one row a point and shift (水厂, 巡检点名称, 巡检班次, 反馈状态,
        /// 开始时间, 结束时间: the answer's FactoryName, Name, JobType, State, TimeFrom, TimeTo).
        /// </summary>
        public Status UpdateFeedbackMonthCacheData(string factoryName, string year, string month)
        {
            string statusCode;
            string errMsg;
            // The points come from the live month query, not from the cache, so a refresh always
            // reflects ProjectManageOper's current answer.
            List<FeedbackDayModel> points = new ProjectManageOper().GetFeedbackMonthResultList(factoryName, year, month, out statusCode, out errMsg);
            // A null list stops before anything is deleted and passes on ProjectManageOper's own
            // status. An empty list gets past this check, clears the month, inserts nothing and
            // still ends with "0000".
            if (points == null)
            {
                return new Status { statusCode = statusCode, errMsg = errMsg };
            }
            // int.Parse throws on a year or month that is not a number, and the DateTime
            // constructor throws for a month outside 1 to 12. Both checks come after the month
            // query has already run. For month 12 of year Y, from is 1 December Y and
            // from.AddMonths(1) is 1 January Y+1.
            DateTime from = new DateTime(int.Parse(year), int.Parse(month), 1);
            // The bounds are half-open (>= from, < to), so a row starting at midnight on the next
            // month's first day is kept. The delete runs before any insert, so the old rows are
            // gone even if an insert later fails; rerunning the refresh clears and refills the
            // same range.
            Robot.DatabaseHelper.Instance.ExecuteNonQuery("delete from 班组巡查统计分析缓存表 where 水厂 = @factory and 开始时间 >= @from and 开始时间 < @to", out errMsg,
                new Robot.DbParam("factory", factoryName), new Robot.DbParam("from", from), new Robot.DbParam("to", from.AddMonths(1)));
            foreach (FeedbackDayModel point in points)
            {
                // Each FBResult of a point becomes one cache row, so a point with three shifts
                // yields three rows that share its factory and name.
                foreach (FBResult shift in point.Result)
                {
                    // errMsg holds the previous statement's message, first the delete's and then
                    // each insert's. Once it is set, the inner loop breaks, and every later point
                    // meets the same check on its first shift, so no insert runs after a failure.
                    // A failed delete therefore means no inserts at all.
                    if (errMsg != "")
                    {
                        break;
                    }
                    // All six values go in as parameters. Factory and name come from the point,
                    // while shift, state and both times come from the shift.
                    Robot.DatabaseHelper.Instance.ExecuteNonQuery("insert into 班组巡查统计分析缓存表 (水厂, 巡检点名称, 巡检班次, 反馈状态, 开始时间, 结束时间) values (@factory, @name, @shift, @state, @from, @to)", out errMsg,
                        new Robot.DbParam("factory", point.FactoryName), new Robot.DbParam("name", point.Name), new Robot.DbParam("shift", shift.JobType), new Robot.DbParam("state", shift.State),
                        new Robot.DbParam("from", shift.TimeFrom), new Robot.DbParam("to", shift.TimeTo));
                }
            }
            // Success depends only on the last statement's message. The statusCode from
            // ProjectManageOper is dropped here: on success it is replaced by "0000", on failure
            // by "1004" with the database message after the EX1004 prefix.
            return errMsg == "" ? new Status { statusCode = "0000", errMsg = "" } : new Status { statusCode = "1004", errMsg = "EX1004：" + errMsg };
        }

        /// <summary>
        /// Reads the cached month that UpdateFeedbackMonthCacheData rebuilds, so refresh a plant
        /// and month there before expecting this answer to match GetFeedbackMonthResultList.
        /// </summary>
        public Results<FeedbackDayModel> GetFeedbackMonthResultListNew(string factoryName, string year, string month)
        {
            string statusCode;
            string errMsg;
            Results<FeedbackDayModel> result = new Results<FeedbackDayModel>();
            result.getMe = new ProjectManageOper().GetFeedbackMonthResultListNew(factoryName, year, month, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Mobile feedback rows, paged and filtered by user, the isFeedback flag, dates and
        /// bizName, all forwarded as text.
        /// </summary>
        public Results<FeedbackMobileModel> GetFeedbackResultListForMobile(string pageSize, string pageIndex, string sortFields, string direction, string userId, string isFeedback, string dateFrom, string dateTo, string bizName)
        {
            int pageSize_ = 0;
            int.TryParse(pageSize, out pageSize_);
            int pageIndex_ = 0;
            int.TryParse(pageIndex, out pageIndex_);
            int totalNum;
            string statusCode;
            string errMsg;
            Results<FeedbackMobileModel> result = new Results<FeedbackMobileModel>();
            result.getMe = new ProjectManageOper().GetFeedbackResultListForMobile(pageSize_, pageIndex_, sortFields, direction, userId, isFeedback, dateFrom, dateTo, bizName, out totalNum, out statusCode, out errMsg);
            result.totalRcdNum = totalNum;
            result.currentPageIndex = pageIndex_;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Year list for one case, unpaged; the result is a list of strings.
        /// </summary>
        public Results<String> GetProjectLogYearList(string caseNo)
        {
            string statusCode;
            string errMsg;
            Results<String> result = new Results<String>();
            result.getMe = new ProjectManageOper().GetProjectLogYearList(caseNo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Process steps for one case number, with no paging or date filter.
        /// </summary>
        public Results<ProjectProcessModel> GetProjectProcessList(string caseNo)
        {
            string statusCode;
            string errMsg;
            Results<ProjectProcessModel> result = new Results<ProjectProcessModel>();
            result.getMe = new ProjectManageOper().GetProjectProcessList(caseNo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Log rows for one case in one year, with the year kept as text.
        /// </summary>
        public Results<ProjectLogByYearModel> GetProjectLogByYearList(string caseNo, string year)
        {
            string statusCode;
            string errMsg;
            Results<ProjectLogByYearModel> result = new Results<ProjectLogByYearModel>();
            result.getMe = new ProjectManageOper().GetProjectLogByYearList(caseNo, year, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Year and month stay text here and go to ProjectManageOper unparsed, unlike
        /// GetLeakEventMonthInfo, which takes numbers.
        /// </summary>
        public Results<ProjectLogByMonthModel> GetProjectLogByMonthList(string caseNo, string year, string month)
        {
            string statusCode;
            string errMsg;
            Results<ProjectLogByMonthModel> result = new Results<ProjectLogByMonthModel>();
            result.getMe = new ProjectManageOper().GetProjectLogByMonthList(caseNo, year, month, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Tube events paged by event name, pipe DN, dealing station and date range, all forwarded
        /// as text.
        /// </summary>
        public Results<TubeEventModel> GetTubeEventForFlexWithPaging(string pageSize, string pageIndex, string sortFields, string direction, string eventName, string pipeDN, string dealStation, string dateFrom, string dateTo)
        {
            int pageSize_ = 0;
            int.TryParse(pageSize, out pageSize_);
            int pageIndex_ = 0;
            int.TryParse(pageIndex, out pageIndex_);
            int totalNum;
            string statusCode;
            string errMsg;
            Results<TubeEventModel> result = new Results<TubeEventModel>();
            result.getMe = new ProjectManageOper().GetTubeEventForFlexWithPaging(pageSize_, pageIndex_, sortFields, direction, eventName, pipeDN, dealStation, dateFrom, dateTo, out totalNum, out statusCode, out errMsg);
            result.totalRcdNum = totalNum;
            result.currentPageIndex = pageIndex_;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Safety events are unpaged despite five filters, so all matching rows come back in one
        /// answer.
        /// </summary>
        public Results<SafetyEventModel> GetSafetyEventForFlex(string level, string depart, string dateFrom, string dateTo, string info)
        {
            string statusCode;
            string errMsg;
            Results<SafetyEventModel> result = new Results<SafetyEventModel>();
            result.getMe = new ProjectManageOper().GetSafetyEventForFlex(level, depart, dateFrom, dateTo, info, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// No arguments; the answer is a list of strings from ProjectManageOper.GetTubeEventPipeDN.
        /// </summary>
        public Results<String> GetTubeEventPipeDN()
        {
            string statusCode;
            string errMsg;
            Results<String> result = new Results<String>();
            result.getMe = new ProjectManageOper().GetTubeEventPipeDN(out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Same shape as GetTubeEventPipeDN, calling ProjectManageOper.GetTubeEventDealStation.
        /// </summary>
        public Results<String> GetTubeEventDealStation()
        {
            string statusCode;
            string errMsg;
            Results<String> result = new Results<String>();
            result.getMe = new ProjectManageOper().GetTubeEventDealStation(out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Monthly tube-event figures for one event name within the date range.
        /// </summary>
        public Results<TubeEventByMonth> GetTubeEventStatByMonth(string eventName, string dateFrom, string dateTo)
        {
            string statusCode;
            string errMsg;
            Results<TubeEventByMonth> result = new Results<TubeEventByMonth>();
            result.getMe = new ProjectManageOper().GetTubeEventStatByMonth(eventName, dateFrom, dateTo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// The hotline counterpart of GetTubeEventStatByMonth, filtered by eventType instead of
        /// eventName.
        /// </summary>
        public Results<HotlineEventByMonth> GetHotlineEventStatByMonth(string eventType, string dateFrom, string dateTo)
        {
            string statusCode;
            string errMsg;
            Results<HotlineEventByMonth> result = new Results<HotlineEventByMonth>();
            result.getMe = new ProjectManageOper().GetHotlineEventStatByMonth(eventType, dateFrom, dateTo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Tube events grouped per station over a date range, unpaged.
        /// </summary>
        public Results<TubeEventByStation> GetTubeEventStatByStation(string dateFrom, string dateTo)
        {
            string statusCode;
            string errMsg;
            Results<TubeEventByStation> result = new Results<TubeEventByStation>();
            result.getMe = new ProjectManageOper().GetTubeEventStatByStation(dateFrom, dateTo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Hotline events grouped per station over a date range, unpaged.
        /// </summary>
        public Results<HotlineEventByStation> GetHotlineEventStatByStation(string dateFrom, string dateTo)
        {
            string statusCode;
            string errMsg;
            Results<HotlineEventByStation> result = new Results<HotlineEventByStation>();
            result.getMe = new ProjectManageOper().GetHotlineEventStatByStation(dateFrom, dateTo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Hotline events grouped per type over a date range, unpaged.
        /// </summary>
        public Results<HotlineEventByType> GetHotlineEventStatByType(string dateFrom, string dateTo)
        {
            string statusCode;
            string errMsg;
            Results<HotlineEventByType> result = new Results<HotlineEventByType>();
            result.getMe = new ProjectManageOper().GetHotlineEventStatByType(dateFrom, dateTo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Paged hotline events with only a date filter. The total and the echoed index come back
        /// as in the other paged methods.
        /// </summary>
        public Results<HotlineEventInfo> GetHotlineEventInfo(string pageSize, string pageIndex, string sortFields, string direction, string dateFrom, string dateTo)
        {
            int pageSize_ = 0;
            int.TryParse(pageSize, out pageSize_);
            int pageIndex_ = 0;
            int.TryParse(pageIndex, out pageIndex_);
            int totalNum;
            string statusCode;
            string errMsg;
            Results<HotlineEventInfo> result = new Results<HotlineEventInfo>();
            result.getMe = new ProjectManageOper().GetHotlineEventInfo(pageSize_, pageIndex_, sortFields, direction, dateFrom, dateTo, out totalNum, out statusCode, out errMsg);
            result.totalRcdNum = totalNum;
            result.currentPageIndex = pageIndex_;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// ids is forwarded as a single string, so how it is split is decided by
        /// ProjectManageOper.GetHotlineEventInfoList.
        /// </summary>
        public Results<HotlineEventDetailInfo> GetHotlineEventInfoList(string ids)
        {
            string statusCode;
            string errMsg;
            Results<HotlineEventDetailInfo> result = new Results<HotlineEventDetailInfo>();
            result.getMe = new ProjectManageOper().GetHotlineEventInfoList(ids, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Tube events grouped by pipe DN over a date range.
        /// </summary>
        public Results<TubeEventByDN> GetTubeEventStatByDN(string dateFrom, string dateTo)
        {
            string statusCode;
            string errMsg;
            Results<TubeEventByDN> result = new Results<TubeEventByDN>();
            result.getMe = new ProjectManageOper().GetTubeEventStatByDN(dateFrom, dateTo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Device faults paged by department, event state and dates.
        /// </summary>
        public Results<DeviceFault> GetDeviceFaultList(string pageSize, string pageIndex, string sortFields, string direction, string depart, string eventState, string dateFrom, string dateTo)
        {
            int pageSize_ = 0;
            int.TryParse(pageSize, out pageSize_);
            int pageIndex_ = 0;
            int.TryParse(pageIndex, out pageIndex_);
            int totalNum;
            string statusCode;
            string errMsg;
            Results<DeviceFault> result = new Results<DeviceFault>();
            result.getMe = new ProjectManageOper().GetDeviceFaultList(pageSize_, pageIndex_, sortFields, direction, depart, eventState, dateFrom, dateTo, out totalNum, out statusCode, out errMsg);
            result.totalRcdNum = totalNum;
            result.currentPageIndex = pageIndex_;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Same parameter shape as GetDeviceFaultList, but it calls the water-quality query and
        /// returns WaterQuality rows.
        /// </summary>
        public Results<WaterQuality> GetWaterQualityEventList(string pageSize, string pageIndex, string sortFields, string direction, string depart, string eventState, string dateFrom, string dateTo)
        {
            int pageSize_ = 0;
            int.TryParse(pageSize, out pageSize_);
            int pageIndex_ = 0;
            int.TryParse(pageIndex, out pageIndex_);
            int totalNum;
            string statusCode;
            string errMsg;
            Results<WaterQuality> result = new Results<WaterQuality>();
            result.getMe = new ProjectManageOper().GetWaterQualityEventList(pageSize_, pageIndex_, sortFields, direction, depart, eventState, dateFrom, dateTo, out totalNum, out statusCode, out errMsg);
            result.totalRcdNum = totalNum;
            result.currentPageIndex = pageIndex_;
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Leak statistics over a date range, with the dates as text.
        /// </summary>
        public Results<LeakEventStatisticModel> GetLeakEventStatisticInfo(string dateFrom, string dateTo)
        {
            string statusCode;
            string errMsg;
            Results<LeakEventStatisticModel> result = new Results<LeakEventStatisticModel>();
            result.getMe = new ProjectManageOper().GetLeakEventStatisticInfo(dateFrom, dateTo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// year and month arrive as ints and go through unchanged, so no parsing or defaulting
        /// happens here.
        /// </summary>
        public Results<LeakEventMonthModel> GetLeakEventMonthInfo(int year, int month)
        {
            string statusCode;
            string errMsg;
            Results<LeakEventMonthModel> result = new Results<LeakEventMonthModel>();
            result.getMe = new ProjectManageOper().GetLeakEventMonthInfo(year, month, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        public Results<RepairEventStatisticModel> GetRepairEventStatisticInfo(string dateFrom, string dateTo)
        {
            string statusCode;
            string errMsg;
            Results<RepairEventStatisticModel> result = new Results<RepairEventStatisticModel>();
            result.getMe = new ProjectManageOper().GetRepairEventStatisticInfo(dateFrom, dateTo, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// Returns the same LeakEventMonthModel type as GetLeakEventMonthInfo, but the rows come
        /// from ProjectManageOper.GetRepairEventMonthInfo.
        /// </summary>
        public Results<LeakEventMonthModel> GetRepairEventMonthInfo(int year, int month)
        {
            string statusCode;
            string errMsg;
            Results<LeakEventMonthModel> result = new Results<LeakEventMonthModel>();
            result.getMe = new ProjectManageOper().GetRepairEventMonthInfo(year, month, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            return result;
        }

        /// <summary>
        /// This and the next three operations throw the 501 fault regardless of their arguments.
        /// </summary>
        public Results<HiddenDangersPZModel> HiddenDangersPZ(string dateFrom, string dateTo, string state, string type, string from, string to, string depart)
        {
            throw Pending();
        }

        public Results<HiddenDangerNumCountModel> HiddenDangerNumCount(string dateFrom, string dateTo, string depart)
        {
            throw Pending();
        }

        public Results<HelpDepartsResultModel> HelpDepartsResult(string EventCode)
        {
            throw Pending();
        }

        /// <summary>
        /// Declared to answer an array of lists, but it throws before building any.
        /// </summary>
        public List<PumpStress>[] GetPumpStressByDay(string date)
        {
            throw Pending();
        }

        /// <summary>
        /// 获取不合格案件: the values of retField of the records of tableName whose imgField (their pictures) is empty, joined by
        /// commas; names that are not plain names of a table or column are refused (the error's text).
        /// </summary>
        public string QueryAllMissImgCases(string tableName, string imgField, string retField)
        {
            // All three names are checked before any query runs; one bad name refuses the whole
            // request.
            foreach (string name in new[] { tableName, imgField, retField })
            {
                // In .NET, \w already takes letters of any script, digits and underscore. "案件表" or
                // "case_no" passes, while "dbo.t", "a b" or "a-b" is refused, since a dot, space
                // or dash is outside the pattern.
                if (string.IsNullOrWhiteSpace(name) || !System.Text.RegularExpressions.Regex.IsMatch(name, @"^[\w\u4e00-\u9fa5]+$"))
                    return "EX1001：表名或字段名无效";
            }
            // The variable is assigned first because a ref argument must hold a value before the
            // call.
            string errMsg = "";
            // The names are placed into the SQL text by string.Format because identifiers cannot
            // be bound as parameters, which is why the check above must come first. With T, Pic
            // and No the text becomes: select No from T where Pic is null or Pic = ''.
            System.Data.DataTable table = Robot.DatabaseHelperRef.ExecuteDataTable(Robot.DatabaseHelper.Instance, string.Format("select {2} from {0} where {1} is null or {1} = ''", tableName, imgField, retField), ref errMsg);
            // A null table or a message in errMsg both count as failure. Errors come back in the
            // same return string as the data, with the EX1004 prefix.
            if (table == null || errMsg != "")
                return "EX1004：" + errMsg;
            List<string> values = new List<string>();
            // Only column 0 is read, which is retField, the single selected column;
            // DBTool.ToString converts each cell.
            foreach (System.Data.DataRow row in table.Rows)
                values.Add(DBTool.ToString(row[0]));
            // No matching rows gives an empty string, and rows holding 7 and 9 give "7,9".
            return string.Join(",", values);
        }

        /// <summary>
        /// Takes no argument; ProjectManageOper.CloseWork_ZS's two outputs are the only result.
        /// </summary>
        public Status CloseWork_ZS()
        {
            string statusCode;
            string errMsg;
            // This call takes errMsg before statusCode, the reverse of every other
            // ProjectManageOper call here, so keep the out order as written when editing.
            new ProjectManageOper().CloseWork_ZS(out errMsg, out statusCode);
            return new Status { statusCode = statusCode, errMsg = errMsg };
        }
    }
}
