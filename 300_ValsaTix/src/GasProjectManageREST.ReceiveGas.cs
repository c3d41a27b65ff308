/*
 * Handles gas receiving tasks: a paged project list, inserting, updating and flow creation for a
 * ProjectReceiveGasTask, and a paged task history. It also has three lookups: department users,
 * secondary departments for a project, and gas detail reports. Most calls go through a fresh
 * ReceiveGasManageOper and copy its status pair. The department user list comes from
 * StartFlowManage.
 */
using System.Collections.Generic;
using System.ServiceModel.Activation;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        /// <summary>
        /// taskName narrows the list in addition to the usual filters, and the paging text is
        /// parsed as elsewhere.
        /// </summary>
        public Results<ProjectCaseInfo> GetAllSecondGasProject(string userID, string taskName, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            ReceiveGasManageOper cmo = new ReceiveGasManageOper();
            result.getMe = cmo.GetAllSecondGasProject(userID, taskName, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }


        /// <summary>
        /// Saves a new receiving task; the integer result and the status pair come back.
        /// </summary>
        public Results<int> InsertPrjReceiveGas(string userID, ProjectReceiveGasTask pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            ReceiveGasManageOper vmo = new ReceiveGasManageOper();
            int returnValue = vmo.InsertPrjReceiveGas(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Creates the receiving flow, and the string result is wrapped in getMe.
        /// </summary>
        public Results<string> CreatePrjReceiveGasFlow(string userID, ProjectReceiveGasTask pb)
        {
            Results<string> result = new Results<string>();
            string outCode = "";
            string outInfo = "";
            ReceiveGasManageOper vmo = new ReceiveGasManageOper();
            string returnValue = vmo.CreatePrjReceiveGasFlow(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        /// <summary>
        /// Updates a receiving task in the same way as insert.
        /// </summary>
        public Results<int> UpdatePrjReceiveGas(string userID, ProjectReceiveGasTask pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            ReceiveGasManageOper vmo = new ReceiveGasManageOper();
            int returnValue = vmo.UpdatePrjReceiveGas(userID, pb, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }


        /// <summary>
        /// Paged history filtered by stage, project, case, planned start date range and case
        /// status.
        /// </summary>
        public Results<ProjectReceiveGasTask> GetLatestPrjReceiveGasInfoWithPaging(string userID, string stage, string projectID, string CaseNO, string planStartDateFrom, string planStartDateTo, string caseStatus, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<ProjectReceiveGasTask> result = new Results<ProjectReceiveGasTask>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            ReceiveGasManageOper cmo = new ReceiveGasManageOper();
            // userID is passed to this operation, unlike the latest-record lookups in the delay
            // and stop requests.
            result.getMe = cmo.GetLatestPrjReceiveGasInfoWithPaging(userID, stage, projectID, CaseNO, planStartDateFrom, planStartDateTo, caseStatus, intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }
        /// <summary>
        /// Only departName is used; the users come from StartFlowManage and are returned bare.
        /// </summary>
        public List<User> GetDepartUsers(string userID, string departName)
        {
            StartFlowManage ss = new StartFlowManage();
            return ss.GetDepartUsers(departName);

        }

        /// <summary>
        /// Secondary departments of the project under topRoleName; userID is not passed on.
        /// </summary>
        public List<Option> GetScdDeptsByProjectID(string userID, string projectID, string topRoleName)
        {
            ReceiveGasManageOper rgo = new ReceiveGasManageOper();
            return rgo.GetScdDeptsByProjectID(projectID, topRoleName);
        }

        /// <summary>
        /// Gas detail rows for a project and change type, with the status pair.
        /// </summary>
        public Results<ReportQueryModel> GetProjectGasDetails(string userID, string projectID, string changeType)
        {
            string outCode = "";
            string outInfo = "";
            Results<ReportQueryModel> result = new Results<ReportQueryModel>();
            ReceiveGasManageOper rgo = new ReceiveGasManageOper();
            result.getMe = rgo.GetProjectGasDetails(projectID, changeType, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
    }
}
