/*
 * Provides second-dispatch requests shared by several pages: candidate people for a role, first
 * and repeated dispatch for construction and supervision units, the login user's activity names,
 * and a paged task list. Every method works through a fresh CaseManageOper. Dispatch calls return
 * one integer with the status pair.
 */
using System.ServiceModel.Activation;
using System.Collections.Generic;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 第二次派遣公用接口

        /// <summary>
        /// Candidates come from the V2 operation method and are returned as plain options.
        /// </summary>
        public List<Option> GetSecondDispactMen(string caseNO, string manRole, string projectState)
        {
            List<Option> result = new List<Option>();
            CaseManageOper cmo = new CaseManageOper();
            result = cmo.GetRoleManForSecondDispatchV2(caseNO, manRole, projectState);
            return result;
        }

        /// <summary>
        /// Construction dispatch: the integer outcome plus the status pair.
        /// </summary>
        public Results<int> DoConstructionSecondDispatch(ConstructionDispatch cod)
        {
            Results<int> result = new Results<int>();
            string statusCode = "";
            string errMsg = "";
            CaseManageOper cmo = new CaseManageOper();
            int returnValue = cmo.DispatchConstructionMans(cod, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe.Add(returnValue);
            return result;
        }

        /// <summary>
        /// Repeated construction dispatch through RepeatDispatchConstructionMans.
        /// </summary>
        public Results<int> DoRepeatConstructionDispatch(ConstructionDispatch cod)
        {
            Results<int> result = new Results<int>();
            string statusCode = "";
            string errMsg = "";
            CaseManageOper cmo = new CaseManageOper();
            int returnValue = cmo.RepeatDispatchConstructionMans(cod, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe.Add(returnValue);
            return result;
        }

        /// <summary>
        /// Supervision dispatch through DispatchSupervisionMans.
        /// </summary>
        public Results<int> DoSupervisionSecondDispatch(SupervisionDispatch svd)
        {
            Results<int> result = new Results<int>();
            string statusCode = "";
            string errMsg = "";
            CaseManageOper cmo = new CaseManageOper();
            int returnValue = cmo.DispatchSupervisionMans(svd, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe.Add(returnValue);
            return result;

        }

        /// <summary>
        /// Repeated supervision dispatch through RepeatSupervisionMans.
        /// </summary>
        public Results<int> DoRepeatSupervisionDispatch(SupervisionDispatch svd)
        {
            Results<int> result = new Results<int>();
            string statusCode = "";
            string errMsg = "";
            CaseManageOper cmo = new CaseManageOper();
            int returnValue = cmo.RepeatSupervisionMans(svd, out statusCode, out errMsg);
            result.say.statusCode = statusCode;
            result.say.errMsg = errMsg;
            result.getMe.Add(returnValue);
            return result;
        }

        /// <summary>
        /// Activity names for the given menu type. The status pair is received but not returned.
        /// </summary>
        public List<CaseInfo> GetLoginUserActiveNames(string userID, string menuType)
        {
            List<CaseInfo> result = new List<CaseInfo>();
            string statusCode = "";
            string errMsg = "";
            CaseManageOper cmo = new CaseManageOper();
            result = cmo.GetLoginUserActiveNames(userID, menuType, out statusCode, out errMsg);
            return result;
        }

        /// <summary>
        /// Paged task list. caseNO follows userID here, and all the other filters travel as text.
        /// </summary>
        public Results<ProjectTaskInfo> GetAllProjectTask(string userID, string caseNO, string isQueryNodes, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, string projectState, string caseState, string activeName, string overtime)
        {
            Results<ProjectTaskInfo> result = new Results<ProjectTaskInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            CaseManageOper cmo = new CaseManageOper();
            result.getMe = cmo.GetAllProjectTask(userID, caseNO, isQueryNodes, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, projectState, caseState, activeName, overtime, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }

    }
    #endregion
}
