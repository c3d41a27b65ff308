/*
 * Serves a paged NDT detail report, filtered by project, launcher and launch date range, through
 * CaseManageOper.
 */
using System.ServiceModel.Activation;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 报表-NDT
        public Results<NDTDetailExInfo> GetNDTDetailExList(string projectID, string launchManID, string launchDateFrom, string launchDateTo, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<NDTDetailExInfo> result = new Results<NDTDetailExInfo>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            // Paging text that is not a number becomes 0 and is echoed as currentPageIndex.
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            CaseManageOper cmo = new CaseManageOper();
            // The paging arguments come after the filters here, and the total count returns first
            // among the out parameters.
            result.getMe = cmo.GetNDTDetailExList(projectID, launchManID, launchDateFrom, launchDateTo, intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }
        #endregion
}
}
