/*
 * Returns a project's Gantt chart data from CaseManageOper together with the status pair.
 */
using System.ServiceModel.Activation;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 工程项甘特图信息
        public Results<ProjectApproval> GetProjectMainChartInfo(string projectID)
        {
            string outCode = "";
            string outInfo = "";
            Results<ProjectApproval> result = new Results<ProjectApproval>();
            CaseManageOper cmo = new CaseManageOper();
            // The operation's list replaces getMe.
            result.getMe = cmo.GetMainChartInfoForProject(projectID, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;

        }
        #endregion
}
}
