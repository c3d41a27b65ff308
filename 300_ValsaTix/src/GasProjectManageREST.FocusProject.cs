/*
 * Paged project queries over CaseManageOper: all existing projects with state, focus and
 * managing-department filters, the leader's version without the department filter, and one
 * project's crew change history. Each converts paging text with int.TryParse, so bad text reads as
 * 0. Each returns the total count and the requested page index along with the status pair.
 */
using System.ServiceModel.Activation;
using Robot;
using CityServer.Lawer;

namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 项目基础信息管理
        /// <summary>
        /// projectState, focusState and manageDept come after the date range and go through to the
        /// operation untouched.
        /// </summary>
        public Results<ProjectCaseInfo> GetAllProjectCaseInfo(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, string projectState, string focusState, string manageDept)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            CaseManageOper cmo = new CaseManageOper();
            // The row count and both status strings return through out parameters.
            result.getMe = cmo.GetAllExistProject(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, projectState, focusState, manageDept, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }

        #endregion


        /// <summary>
        /// Leader view: the same filters as the full list except the managing department.
        /// </summary>
        public Results<ProjectCaseInfo> GetLeaderAllProjectCaseInfo(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, string projectState, string focusState)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            CaseManageOper cmo = new CaseManageOper();
            result.getMe = cmo.GetLeaderAllProjectCaseInfo(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, projectState, focusState, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }

        /// <summary>
        /// Crew change history for one project, paged and sorted as requested.
        /// </summary>
        public Results<crewChangeHistroyModel> crewChangeHistroy(string userID, string projectID, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<crewChangeHistroyModel> result = new Results<crewChangeHistroyModel>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            CaseManageOper m = new CaseManageOper();
            // The operation object is named m here, but it is the same kind of CaseManageOper used
            // above.
            result.getMe = m.crewChangeHistroy(userID, projectID, intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;

        }

    }
}
