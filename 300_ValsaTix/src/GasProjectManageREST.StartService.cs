/*
 * Serves construction start management: department and handover trees, and the start survey. The
 * survey part covers paged lists of start, register and survey projects, case info, saving,
 * updating and starting a survey, survey details, mobile feedback, the current handler of an
 * activity, and report details. All methods use a fresh StartManageOper. The trees are returned
 * bare, with their status discarded. Everything else is wrapped with the status pair, and the
 * lists also carry paging.
 */
using System.ServiceModel.Activation;
using MapgisCity_WorkFlow.Code.Entity;
using MelveTec.WorkFlowDotNet.Utility;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {

        #region 开工管理
        /// <summary>
        /// Department tree rooted at departID; userID is not passed on.
        /// </summary>
        public TreeNodeSerializable GetDepartTree(string userID, string departID)
        {
            StartManageOper someBusiness = new StartManageOper();
            string errMsg;
            string statusCode;
            // This operation takes its error text before its status code; both are discarded and
            // only the tree is returned.
            return someBusiness.GetDepartTree(departID, out errMsg, out statusCode);


        }


        /// <summary>
        /// Handover tree for the case, built with the user ID; the status is again discarded.
        /// </summary>
        public TreeNodeSerializable GetStartHandoverTree(string userID, CaseInfo caseinfo)
        {
            StartManageOper someBusiness = new StartManageOper();
            string errMsg;
            string statusCode;

            return someBusiness.GetStartHandoverTree(userID, caseinfo, out errMsg, out statusCode);

        }


        #region 开工调查

        /// <summary>
        /// Latest survey by case and project; userID is not passed on.
        /// </summary>
        public Results<ProjectSurvey> GetLatestPrjSurveyInfo(string userID, string caseNO, string projectID)
        {
            Results<ProjectSurvey> result = new Results<ProjectSurvey>();
            string outCode = "";
            string outInfo = "";
            StartManageOper smo = new StartManageOper();
            // The operation's list replaces getMe.
            result.getMe = smo.GetLatestPrjSurveyInfo(caseNO, projectID, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Paged start projects; taskName narrows them alongside the usual filters.
        /// </summary>
        public Results<StartProjectInfo> GetAllSecondProject(string userID, string taskName, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<StartProjectInfo> result = new Results<StartProjectInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            // A missing or bad page index becomes 0.
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            StartManageOper cmo = new StartManageOper();
            result.getMe = cmo.GetAllSecondProject(userID, taskName, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }
        /// <summary>
        /// Paged projects for registration, with the same filters and paging.
        /// </summary>
        public Results<StartProjectInfo> GetAllSecondProjectRegister(string userID, string taskName, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<StartProjectInfo> result = new Results<StartProjectInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            StartManageOper cmo = new StartManageOper();
            result.getMe = cmo.GetAllSecondProjectRegister(userID, taskName, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }

        /// <summary>
        /// Paged projects for starting, through GetAllSecondStartProject.
        /// </summary>
        public Results<StartProjectInfo> GetAllSecondStartProject(string userID, string taskName, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<StartProjectInfo> result = new Results<StartProjectInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            StartManageOper cmo = new StartManageOper();
            result.getMe = cmo.GetAllSecondStartProject(userID, taskName, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }

        /// <summary>
        /// Start case info by case number.
        /// </summary>
        public Results<StartCaseInfo> GetStartCaseInfo(string userID, string caseNo)
        {
            Results<StartCaseInfo> result = new Results<StartCaseInfo>();
            string outCode = "";
            string outInfo = "";
            StartManageOper smo = new StartManageOper();
            result.getMe = smo.GetStartCaseInfo(caseNo, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Saves a survey record; its integer result is wrapped.
        /// </summary>
        public Results<int> InsertPrjSurvey(string userID, ProjectSurvey pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            StartManageOper vmo = new StartManageOper();
            int returnValue = vmo.InsertPrjSurvey(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Starts the survey flow through CreatePrjSurveyFlow and wraps the string it returns.
        /// </summary>
        public Results<string> StartPrjSurvey(string userID, ProjectSurvey pb)
        {
            Results<string> result = new Results<string>();
            string outCode = "";
            string outInfo = "";
            StartManageOper vmo = new StartManageOper();
            string returnValue = vmo.CreatePrjSurveyFlow(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Updates a survey record in the same way as insert.
        /// </summary>
        public Results<int> UpdatePrjSurvey(string userID, ProjectSurvey pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            StartManageOper vmo = new StartManageOper();
            int returnValue = vmo.UpdatePrjSurvey(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Survey detail rows by case number.
        /// </summary>
        public Results<ProjectSurveyDetail> GetProjectSurveyDetailsByID(string userID, string caseNO)
        {
            Results<ProjectSurveyDetail> result = new Results<ProjectSurveyDetail>();
            string outCode = "";
            string outInfo = "";
            StartManageOper smo = new StartManageOper();
            result.getMe = smo.GetProjectSurveyDetailsByID(caseNO, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Mobile feedback filtered by project, case, feedback user, flow name and activity name.
        /// </summary>
        public Results<ProjectFeedBackInfo> GetProjectMobileFeedbacks(string userID, string projectID, string caseNO, string FeedbackUserID, string flowName, string activeName)
        {
            Results<ProjectFeedBackInfo> result = new Results<ProjectFeedBackInfo>();
            string outCode = "";
            string outInfo = "";
            StartManageOper smo = new StartManageOper();
            result.getMe = smo.GetProjectMobileFeedbacks(projectID, caseNO, FeedbackUserID, flowName, activeName, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Handler info for an activity ID.
        /// </summary>
        public Results<UndertakeManInfo> GetUndertakeManInfoByActiveID(string userID, string activeID)
        {
            Results<UndertakeManInfo> result = new Results<UndertakeManInfo>();
            string outCode = "";
            string outInfo = "";
            StartManageOper smo = new StartManageOper();
            result.getMe = smo.GetUndertakeManInfoByActiveID(activeID, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Report details for a project and change type.
        /// </summary>
        public Results<ReportQueryModel> GetProjectReportDetails(string userID, string projectID, string changeType)
        {
            string outCode = "";
            string outInfo = "";
            Results<ReportQueryModel> result = new Results<ReportQueryModel>();
            StartManageOper smo = new StartManageOper();
            result.getMe = smo.GetProjectReportDetails(projectID, changeType, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        #endregion

        #endregion
    }

}
