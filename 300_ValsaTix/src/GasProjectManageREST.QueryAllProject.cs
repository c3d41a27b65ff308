/*
 * Serves a project history search through SupCostOper, paged and filtered like the other project
 * lists, with an extra userRole filter.
 */
using System.ServiceModel.Activation;
using Robot;
using CityServer.Lawer;

namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 项目历史搜索任务管理
        public Results<ProjectCaseInfo> GetAllProjectMsg2(string userID, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, string userRole)
        {
            Results<ProjectCaseInfo> result = new Results<ProjectCaseInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            // This query lives on SupCostOper, not CaseManageOper.
            SupCostOper cmo = new SupCostOper();
            // userRole sits just before the out parameters.
            result.getMe = cmo.GetAllProjectMsg2(userID, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, userRole,out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }
        #endregion
}
}
