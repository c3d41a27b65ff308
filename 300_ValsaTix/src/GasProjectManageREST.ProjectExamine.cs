/*
 * Serves project review lists. The plain list lets any exception from the operation propagate. The
 * view variant catches exceptions and returns a zeroed page carrying the exception message.
 */
using System;
using System.ServiceModel.Activation;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 项目复核
        /// <summary>
        /// Review list filtered and paged like the other project lists.
        /// </summary>
        public Results<ProjectApproval> GetInspectProjectList(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<ProjectApproval> result = new Results<ProjectApproval>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            CaseManageOper cmo = new CaseManageOper();
            result.getMe = cmo.GetInspectProjectList(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }
        /// <summary>
        /// View-only review list. Its body is the same as the one above, apart from the operation
        /// method and the exception handling.
        /// </summary>
        public Results<ProjectApproval> GetViewInspectProjectList(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo)
        {
            Results<ProjectApproval> result = new Results<ProjectApproval>();
            try
            {
                string outCode = "";
                string outInfo = "";
                int intPageSize = 0;
                int intPageIndex = 0;
                int totalRcdNum = 0;
                int.TryParse(pageIndex, out intPageIndex);
                int.TryParse(pageSize, out intPageSize);
                CaseManageOper cmo = new CaseManageOper();
                result.getMe = cmo.GetViewInspectProjectList(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, out totalRcdNum, out outCode, out outInfo);
                result.say.statusCode = outCode;
                result.say.errMsg = outInfo;
                result.totalRcdNum = totalRcdNum;
                result.currentPageIndex = intPageIndex;
            }
            catch (Exception ex)
            {
                // If the operation throws, getMe keeps its initial value, statusCode is untouched,
                // and both paging fields are reset to 0.
                result.totalRcdNum = 0;
                result.currentPageIndex = 0;
                // The exception message becomes errMsg.
                result.say.errMsg = ex.Message;
            }
            return result;
        }
        #endregion
    }
}
