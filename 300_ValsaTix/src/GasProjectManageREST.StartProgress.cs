/*
 * Serves project progress records: reading the latest progress for a project and inserting a new
 * one, through a fresh StartManageOper.
 */
using System.ServiceModel.Activation;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 进度管理
        public Results<ProjectProgress> GetLatestPrjProgressInfo(string userID, string projectID)
        {
            Results<ProjectProgress> result = new Results<ProjectProgress>();
            string outCode = "";
            string outInfo = "";
            StartManageOper smo = new StartManageOper();
            // userID is not passed on; the lookup is by projectID.
            result.getMe = smo.GetLatestPrjProgressInfo(projectID, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        public Results<int> InsertPrjProgress(string userID, ProjectProgress pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            StartManageOper vmo = new StartManageOper();
            // Insert reports only error text, so statusCode always goes back as the empty outCode.
            int returnValue = vmo.InsertPrjProgress(userID, pb, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        #endregion
    }

}
