/*
 * Handles visa (site change) work: paged lists of visa, contact and quantity-confirm projects and
 * their histories. It also covers insert, update and flow creation for contact lists, quantity
 * confirmations and visas, and detail reports. Everything goes through a fresh VisaManageOper and
 * copies its status pair. Paged lists parse paging text with int.TryParse and echo the total count
 * and page index.
 */
using System.ServiceModel.Activation;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 签证管理
        /// <summary>
        /// isFromStartTask sits between easCode and the paging values, both here and in the
        /// operation call.
        /// </summary>
        public Results<ProjectCaseInfo> GetAllSecondVisaProject(string userID, string projectName, string easCode, string isFromStartTask, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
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
            VisaManageOper cmo = new VisaManageOper();
            result.getMe = cmo.GetAllSecondVisaProject(userID, projectName, easCode,isFromStartTask, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }

        /// <summary>
        /// Contact-list projects, filtered and paged like the other project lists.
        /// </summary>
        public Results<ProjectCaseInfo> GetContactProjectList(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            VisaManageOper cmo = new VisaManageOper();
            result.getMe = cmo.GetContactProjectList(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }
        /// <summary>
        /// Projects awaiting quantity confirmation, with the same filters and paging.
        /// </summary>
        public Results<ProjectCaseInfo> GetAllSecondConfirmProject(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            VisaManageOper cmo = new VisaManageOper();
            result.getMe = cmo.GetAllSecondConfirmProject(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }

        /// <summary>
        /// Paged contact list history for a stage, project, case, planned start date range and case
        /// status; userID is passed on here.
        /// </summary>
        public Results<ProjectContactList> GetLatestPrjContactInfo(string userID, string stage, string projectID, string CaseNO, string planStartDateFrom, string planStartDateTo, string caseStatus, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<ProjectContactList> result = new Results<ProjectContactList>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            VisaManageOper smo = new VisaManageOper();
            result.getMe = smo.GetLatestPrjContactInfo(userID, stage, projectID, CaseNO, planStartDateFrom, planStartDateTo, caseStatus, intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }
        /// <summary>
        /// Quantity-confirm history. contactCaseNO ties it to a contact case and sits between
        /// CaseNO and the date range.
        /// </summary>
        public Results<ProjectQuantityConfirm> GetLatestPrjConfirmInfo(string userID, string stage, string projectID, string CaseNO, string contactCaseNO, string planStartDateFrom, string planStartDateTo, string caseStatus, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<ProjectQuantityConfirm> result = new Results<ProjectQuantityConfirm>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            VisaManageOper smo = new VisaManageOper();
            result.getMe = smo.GetLatestPrjConfirmInfo(userID, stage, projectID, CaseNO, contactCaseNO, planStartDateFrom, planStartDateTo, caseStatus, intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }
        /// <summary>
        /// Visa history for a project and case; userID is not passed to this operation.
        /// </summary>
        public Results<ProjectVisaInfo> GetLatestPrjVisaInfo(string userID, string projectID, string CaseNO, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<ProjectVisaInfo> result = new Results<ProjectVisaInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            VisaManageOper smo = new VisaManageOper();
            // The total count returns through the first out parameter.
            result.getMe = smo.GetLatestPrjVisaInfo(projectID, CaseNO, intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }

        /// <summary>
        /// Saves a contact list record and wraps its integer.
        /// </summary>
        public Results<int> InsertPrjContact(string userID, ProjectContactList pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            VisaManageOper vmo = new VisaManageOper();
            int returnValue = vmo.InsertPrjContact(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        /// <summary>
        /// Updates a contact list record.
        /// </summary>
        public Results<int> UpdatePrjContact(string userID, ProjectContactList pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            VisaManageOper vmo = new VisaManageOper();
            int returnValue = vmo.UpdatePrjContact(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        /// <summary>
        /// Saves a quantity confirmation.
        /// </summary>
        public Results<int> InsertPrjConfirm(string userID, ProjectQuantityConfirm pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            VisaManageOper vmo = new VisaManageOper();
            int returnValue = vmo.InsertPrjConfirm(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        /// <summary>
        /// Updates a quantity confirmation.
        /// </summary>
        public Results<int> UpdatePrjConfirm(string userID, ProjectQuantityConfirm pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            VisaManageOper vmo = new VisaManageOper();
            int returnValue = vmo.UpdatePrjConfirm(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        /// <summary>
        /// Saves a visa record.
        /// </summary>
        public Results<int> InsertPrjVisa(string userID, ProjectVisaInfo pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            VisaManageOper vmo = new VisaManageOper();
            int returnValue = vmo.InsertPrjVisa(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        /// <summary>
        /// Updates a visa record.
        /// </summary>
        public Results<int> UpdatePrjVisa(string userID, ProjectVisaInfo pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            VisaManageOper vmo = new VisaManageOper();
            int returnValue = vmo.UpdatePrjVisa(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Creates the contact list flow, and its string result is wrapped.
        /// </summary>
        public Results<string> CreatePrjContactFlow(string userID, ProjectContactList pb)
        {
            Results<string> result = new Results<string>();
            string outCode = "";
            string outInfo = "";
            VisaManageOper vmo = new VisaManageOper();
            string returnValue = vmo.CreatePrjContactFlow(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Creates the quantity-confirm flow, and its string result is wrapped.
        /// </summary>
        public Results<string> CreatePrjConfirmFlow(string userID, ProjectQuantityConfirm pb)
        {
            Results<string> result = new Results<string>();
            string outCode = "";
            string outInfo = "";
            VisaManageOper vmo = new VisaManageOper();
            string returnValue = vmo.CreatePrjConfirmFlow(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Visa details for a project and change type.
        /// </summary>
        public Results<ReportQueryModel> GetProjectVisaDetails(string userID, string projectID,string changeType)
        {
            string outCode = "";
            string outInfo = "";
            Results<ReportQueryModel> result = new Results<ReportQueryModel>();
            VisaManageOper smo = new VisaManageOper();
            result.getMe = smo.GetProjectVisaDetails(projectID, changeType, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// A second detail variant, GetProjectVisaDetailsV1, with the same arguments.
        /// </summary>
        public Results<ReportQueryModel> GetProjectVisaDetailsV1(string userID, string projectID, string changeType)
        {
            string outCode = "";
            string outInfo = "";
            Results<ReportQueryModel> result = new Results<ReportQueryModel>();
            VisaManageOper smo = new VisaManageOper();
            result.getMe = smo.GetProjectVisaDetailsV1(projectID, changeType, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Latest quantity confirmation for a user, stage and project, unpaged.
        /// </summary>
        public Results<ProjectQuantityConfirm> GetProjectLatestPrjConfirmInfo(string userID, string stage, string projectID)
        {
            string outCode = "";
            string outInfo = "";
            Results<ProjectQuantityConfirm> result = new Results<ProjectQuantityConfirm>();
            VisaManageOper smo = new VisaManageOper();
            result.getMe = smo.GetProjectLatestPrjConfirmInfo(userID, stage, projectID, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        #endregion
}
}
