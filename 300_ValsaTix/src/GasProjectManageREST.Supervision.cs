/*
 * Handles three acceptance stages: pre-acceptance, part acceptance and final acceptance. Each
 * stage has paged project and history lists, insert and update calls, flow creation and detail
 * lookups. Pre-acceptance and final acceptance each use their own operation class, and
 * part-acceptance details and saves use PartPreAcceptanceManageOper. Paged lists convert text
 * paging with int.TryParse and echo the total count and page index. Writes wrap one integer or
 * string. Most calls copy the status pair, but the two record lookups and the record add and
 * delete calls do not.
 */
using System.ServiceModel.Activation;
using System.Collections.Generic;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 预验收管理

        /// <summary>
        /// isQueryTask and taskName narrow the pre-acceptance project list alongside the usual
        /// filters.
        /// </summary>
        public Results<ProjectCaseInfo> GetAllPreAcceptProject(string userID, string isQueryTask, string taskName, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            // Unparsable paging text becomes 0 and is echoed back as currentPageIndex.
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            PreAcceptanceManageOper cmo = new PreAcceptanceManageOper();
            // The total count comes back through the first out parameter.
            result.getMe = cmo.GetAllPreAcceptProject(userID, isQueryTask, taskName, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }

        /// <summary>
        /// Saves a pre-acceptance record; the integer result becomes the only getMe element.
        /// </summary>
        public Results<int> InsertPrjPreAccept(string userID, ProjectPreacceptance pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            PreAcceptanceManageOper vmo = new PreAcceptanceManageOper();
            int returnValue = vmo.InsertPrjPreAccept(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        /// <summary>
        /// Saves a batch of pre-acceptance records in one call and returns one integer for the
        /// batch.
        /// </summary>
        public Results<int> InsertPrjPreAcceptRecords(string userID, List<ProjectPreacceptanceRecord> pbList)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            PreAcceptanceManageOper vmo = new PreAcceptanceManageOper();
            int returnValue = vmo.InsertPrjPreAcceptRecords(userID,pbList, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Creates the pre-acceptance flow, and the string result is wrapped.
        /// </summary>
        public Results<string> CreatePrjPreAcceptFlow(string userID, ProjectPreacceptance pb)
        {
            Results<string> result = new Results<string>();
            string outCode = "";
            string outInfo = "";
            PreAcceptanceManageOper vmo = new PreAcceptanceManageOper();
            string returnValue = vmo.CreatePrjPreAcceptFlow(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Updates a pre-acceptance record with the same shape as insert.
        /// </summary>
        public Results<int> UpdatePrjPreAccept(string userID, ProjectPreacceptance pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            PreAcceptanceManageOper vmo = new PreAcceptanceManageOper();
            int returnValue = vmo.UpdatePrjPreAccept(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Paged pre-acceptance history filtered by stage, project, case, planned start date range
        /// and case status.
        /// </summary>
        public Results<ProjectPreacceptance> GetLatestPrjPreAcceptInfoWithPaging(string userID, string stage, string projectID, string CaseNO, string planStartDateFrom, string planStartDateTo, string caseStatus, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<ProjectPreacceptance> result = new Results<ProjectPreacceptance>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            PreAcceptanceManageOper smo = new PreAcceptanceManageOper();
            // userID is not passed on here; the filters start with stage.
            result.getMe = smo.GetLatestPrjPreAcceptInfoWithPaging(stage, projectID, CaseNO, planStartDateFrom, planStartDateTo, caseStatus, intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }

        /// <summary>
        /// Latest pre-acceptance records for a case and project.
        /// </summary>
        public Results<ProjectPreacceptanceRecord> GetLatestPrjPreAcceptRecordInfo(string userID, string caseNO, string projectID)
        {
            Results<ProjectPreacceptanceRecord> result = new Results<ProjectPreacceptanceRecord>();
            string outCode = "";
            string outInfo = "";
            PreAcceptanceManageOper smo = new PreAcceptanceManageOper();
            // The status strings are received but not copied, so say keeps its defaults.
            result.getMe = smo.GetLatestPrjPreAcceptRecordInfo(caseNO, projectID, out outCode, out outInfo);
            return result;
        }

        /// <summary>
        /// Adds one record through AddPrjPreAcceptRecord, which takes no status out parameters.
        /// </summary>
        public Results<int> AddPrjPreAcceptRecord(string userID, ProjectPreacceptanceRecord pb)
        {
            PreAcceptanceManageOper vmo = new PreAcceptanceManageOper();
            Results<int> result = new Results<int>();
            List<int> listReturn = new List<int>();
            // The integer is put into a new list that replaces getMe.
            listReturn.Add(vmo.AddPrjPreAcceptRecord(pb));
            result.getMe = listReturn;
            return result;
        }

        /// <summary>
        /// Deletes one record in the same way; no status is reported.
        /// </summary>
        public Results<int> DeletePrjPreAcceptRecord(string userID, ProjectPreacceptanceRecord pb)
        {
            PreAcceptanceManageOper vmo = new PreAcceptanceManageOper();
            Results<int> result = new Results<int>();
            List<int> listReturn = new List<int>();
            listReturn.Add(vmo.DeletePrjPreAcceptRecord(pb));
            result.getMe = listReturn;
            return result;

        }

        /// <summary>
        /// Acceptance details for a project and change type, with the status pair.
        /// </summary>
        public Results<ReportQueryModel> GetProjectAcceptDetails(string userID, string projectID, string changeType)
        {
            string outCode = "";
            string outInfo = "";
            Results<ReportQueryModel> result = new Results<ReportQueryModel>();
            PreAcceptanceManageOper smo = new PreAcceptanceManageOper();
            result.getMe = smo.GetProjectAcceptDetails(projectID, changeType, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        #endregion
        #region 分部验收管理
        /// <summary>
        /// Part-acceptance project list, which comes from AcceptanceManageOper.
        /// </summary>
        public Results<ProjectCaseInfo> GetPartAcceptanceProject(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            // Paging text is parsed the same way as above.
            AcceptanceManageOper smo = new AcceptanceManageOper();
            result.getMe = smo.GetPartAcceptanceProject(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }
        /// <summary>
        /// Part-acceptance details for a user, stage, project and case.
        /// </summary>
        public Results<PartPreAcceptanceModel> GetProjectPartAcceptDetails(string userID, string stage, string projectID, string CaseNO)
        {
            string outCode = "";
            string outInfo = "";
            Results<PartPreAcceptanceModel> result = new Results<PartPreAcceptanceModel>();
            // Details and saves for part acceptance use PartPreAcceptanceManageOper.
            PartPreAcceptanceManageOper smo = new PartPreAcceptanceManageOper();
            result.getMe = smo.GetProjectPartAcceptDetails(userID, stage, projectID, CaseNO, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        /// <summary>
        /// Despite its name, list is a single PartPreAcceptanceModel; one integer comes back.
        /// </summary>
        public Results<int> savePartAcceptDetails(string userID, PartPreAcceptanceModel list)
        {
            string outCode = "";
            string outInfo = "";
            Results<int> result = new Results<int>();
            List<int> listReturn = new List<int>();
            PartPreAcceptanceManageOper vmo = new PartPreAcceptanceManageOper();
            // The integer goes into a new list that replaces getMe, and the status pair follows.
            listReturn.Add(vmo.savePartAcceptDetails(userID, list, out outCode, out outInfo));
            result.getMe = listReturn;
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        /// <summary>
        /// Creates the part pre-acceptance flow, and its string result is wrapped.
        /// </summary>
        public Results<string> CreatePrjPartPreAcceptFlow(string userID, PartPreAcceptanceModel pb)
        {
            Results<string> result = new Results<string>();
            string outCode = "";
            string outInfo = "";
            PartPreAcceptanceManageOper vmo = new PartPreAcceptanceManageOper();
            string returnValue = vmo.CreatePrjPartPreAcceptFlow(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        #endregion

        #region 验收管理
        /// <summary>
        /// Final-acceptance project list, with taskName as an extra filter.
        /// </summary>
        public Results<ProjectCaseInfo> GetAllAcceptProject(string userID, string taskName, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            AcceptanceManageOper cmo = new AcceptanceManageOper();
            result.getMe = cmo.GetAllAcceptProject(userID, taskName, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }

        /// <summary>
        /// Final-acceptance task list, with the same parameters as the project list.
        /// </summary>
        public Results<ProjectCaseInfo> GetAllAcceptTaskProject(string userID, string taskName, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            AcceptanceManageOper cmo = new AcceptanceManageOper();
            result.getMe = cmo.GetAllAcceptTaskProject(userID, taskName, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }

        /// <summary>
        /// Creates the acceptance flow, and the string result is wrapped.
        /// </summary>
        public Results<string> CreateAcceptFlow(string userID, ProjectAcceptance pb)
        {
            Results<string> result = new Results<string>();
            string outCode = "";
            string outInfo = "";
            AcceptanceManageOper vmo = new AcceptanceManageOper();
            string returnValue = vmo.CreateAcceptFlow(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Updates an acceptance record; the integer is wrapped with the status pair.
        /// </summary>
        public Results<int> UpdatePrjAccept(string userID, ProjectAcceptance pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            AcceptanceManageOper vmo = new AcceptanceManageOper();
            int returnValue = vmo.UpdatePrjAccept(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Saves a new acceptance record.
        /// </summary>
        public Results<int> InsertPrjAccept(string userID, ProjectAcceptance pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            AcceptanceManageOper vmo = new AcceptanceManageOper();
            int returnValue = vmo.InsertPrjAccept(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Saves a participant's acceptance feedback.
        /// </summary>
        public Results<int> InsertPrjAcceptFeedback(string userID, ProjectAcceptanceFeedback pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            AcceptanceManageOper vmo = new AcceptanceManageOper();
            int returnValue = vmo.InsertPrjAcceptFeedback(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Updates a participant's feedback.
        /// </summary>
        public Results<int> UpdatePrjAcceptFeedback(string userID, ProjectAcceptanceFeedback pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            AcceptanceManageOper vmo = new AcceptanceManageOper();
            int returnValue = vmo.UpdatePrjAcceptFeedback(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Updates the acceptance report from a ProjectAcceptanceDetail.
        /// </summary>
        public Results<int> UpdatePrjAcceptReport(string userID, ProjectAcceptanceDetail pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            AcceptanceManageOper vmo = new AcceptanceManageOper();
            int returnValue = vmo.UpdatePrjAcceptReport(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Latest feedback, filtered by isSuper, case, project and participant; userID is not
        /// passed on.
        /// </summary>
        public Results<ProjectAcceptanceFeedback> GetLatestPrjAcceptFeedbackInfo(string userID, string isSuper, string caseNO, string projectID, string participantUserID)
        {
            Results<ProjectAcceptanceFeedback> result = new Results<ProjectAcceptanceFeedback>();
            string outCode = "";
            string outInfo = "";
            AcceptanceManageOper smo = new AcceptanceManageOper();
            // As with the pre-acceptance record lookup, the status strings are not copied.
            result.getMe = smo.GetLatestPrjAcceptFeedbackInfo(isSuper, caseNO, projectID, participantUserID, out outCode, out outInfo);
            return result;
        }

        /// <summary>
        /// Paged acceptance history, with the same filters as the pre-acceptance history.
        /// </summary>
        public Results<ProjectAcceptance> GetLatestPrjAcceptInfoWithPaging(string userID, string stage, string projectID, string CaseNO, string planStartDateFrom, string planStartDateTo, string caseStatus, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<ProjectAcceptance> result = new Results<ProjectAcceptance>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            AcceptanceManageOper smo = new AcceptanceManageOper();
            result.getMe = smo.GetLatestPrjAcceptInfoWithPaging(stage, projectID, CaseNO, planStartDateFrom, planStartDateTo, caseStatus, intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }
        #endregion
    }
}
