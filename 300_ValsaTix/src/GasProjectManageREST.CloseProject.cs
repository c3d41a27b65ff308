/*
 * Closes a set of projects for a user through a fresh CloseProjectOper and returns its integer
 * result together with the status pair.
 */
using System.Collections.Generic;
using Robot;
using CityServer.Lawer;

namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 工程关闭
        public Results<int> closeProject(string userID, List<string> idArr)
        {
            string outCode = "";
            string outInfo = "";
            Results<int> result = new Results<int>();
            CloseProjectOper cpo = new CloseProjectOper();
            // The operation takes its error text before its status code, so outInfo and outCode
            // are passed in that order.
            result.getMe.Add(cpo.closeProject(userID, idArr, out outInfo, out outCode));
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        #endregion
    }
}
