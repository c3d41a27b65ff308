/*
 * Serves construction start registration: a paged registration list for a project and inserting a
 * registration, through a fresh StartManageOper.
 */
using System.ServiceModel.Activation;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 开工施工登记
        public Results<ProjectRegister> GetLatestPrjRegisterInfo(string userID, string projectID, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<ProjectRegister> result = new Results<ProjectRegister>();
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;
            int.TryParse(pageIndex, out intPageIndex);
            int.TryParse(pageSize, out intPageSize);
            StartManageOper smo = new StartManageOper();
            // Only projectID and the paging values reach the operation; userID is not passed.
            result.getMe = smo.GetLatestPrjRegisterInfo(projectID, intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.totalRcdNum = totalRcdNum;
            result.currentPageIndex = intPageIndex;
            return result;
        }

        public Results<int> InsertPrjRegister(string userID, ProjectRegister pb)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            StartManageOper vmo = new StartManageOper();
            // Insert reports only error text, so statusCode stays the empty string set above.
            int returnValue = vmo.InsertPrjRegister(userID, pb, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        #endregion
}
}
