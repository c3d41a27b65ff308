/*
 * Lists the flow nodes the login user has handled in a project, through CaseManageOper, with the
 * status pair.
 */
using System.ServiceModel.Activation;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 二次派遣界面需要的辅助接口
        public Results<string> GetFlowNodesThatIDone(string userID, string projectID)
        {
            string outCode = "";
            string outInfo = "";
            Results<string> result = new Results<string>();
            CaseManageOper cmo = new CaseManageOper();
            // The operation's string list replaces getMe.
            result.getMe = cmo.GetLoginUserDoneNodes(userID, projectID, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        #endregion

    }
}
