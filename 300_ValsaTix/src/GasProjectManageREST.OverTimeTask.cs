/*
 * Serves a paged overdue-task query through OverTimeTaskOper, returning the rows, the status pair,
 * the total count and the requested page index.
 */
using System.ServiceModel.Activation;
using Peldavia.MapGISCitySvr.Lawer.Base;

using Robot;
using CityServer.Lawer;
using MapgisCity_WorkFlow.Code.Entity;

namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        /// <summary>
        /// isQueryNodes, projectState, caseState, activeName and overtime travel to the operation
        /// as text; only the paging values are parsed here.
        /// </summary>
        public Results<ProjectTaskInfo> OverTimeTask(string userID, string isQueryNodes, string projectName, string easCode, string pageSize, string pageIndex, string sortFields, string direction, string useGasType, string approvalMan, string dateFrom, string dateTo, string projectState, string caseState, string activeName, string overtime)
        {
            Results<ProjectTaskInfo> result = new Results<ProjectTaskInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            // Unparsable paging text becomes 0 and is echoed back as currentPageIndex.
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            OverTimeTaskOper cmo = new OverTimeTaskOper();
            result.getMe = cmo.OverTimeTask(userID, isQueryNodes, projectName, easCode, intPageSize, intPageIndex, sortFields, direction, useGasType, approvalMan, dateFrom, dateTo, projectState, caseState, activeName, overtime, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }
    }
}
