/*
 * Serves leader focus features: marking a project as followed, toggling its focus state, checking
 * a user's role, and listing a department's users with paging. Calls go to a fresh
 * LeaderFocusOper. The department list sets page metadata only when paging was requested.
 */
using System.ServiceModel.Activation;
using System.Collections.Generic;
using Newtonsoft.Json;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 领导关注
        /// <summary>
        /// Despite its name, listInfo is a single ProjectCaseInfo; the integer result is wrapped
        /// with the status pair.
        /// </summary>
        public Results<int> LeaderFocusProjectInfo(ProjectCaseInfo listInfo)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            LeaderFocusOper vmo = new LeaderFocusOper();
            int returnValue = vmo.LeaderFocusProjectInfo(listInfo, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        public int changeFocusState(ProjectCaseInfo leaderFocus)
        {
            LeaderFocusOper vmo = new LeaderFocusOper();
            // Returns the operation's integer bare, with no status.
            return vmo.changeFocusState(leaderFocus);
        }
        /// <summary>
        /// The role check's integer result is wrapped in getMe with the status pair.
        /// </summary>
        public Results<int> roleFilter(string userID)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            LeaderFocusOper vmo = new LeaderFocusOper();
            int returnValue = vmo.roleFilter(userID, out outCode, out outInfo);
            result.getMe.Add(returnValue);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }
        public Results<LeaderFocus> GetAllPartmentUsers(string deptID, string pageSize, string pageIndex, string sortFields, string direction)
        {
            Results<LeaderFocus> result = new Results<LeaderFocus>();//返回结果
            string outCode = "";
            string outInfo = "";
            int intPageSize = 0;
            int intPageIndex = 0;
            int totalRcdNum = 0;//总共有多少行
            int.TryParse(pageSize, out intPageSize);
            int.TryParse(pageIndex, out intPageIndex);
            LeaderFocusOper LeaderFocusModel = new LeaderFocusOper();
            List<LeaderFocus> LeaderFocus = LeaderFocusModel.GetAllPartmentUsers(deptID, intPageSize, intPageIndex, sortFields, direction, out totalRcdNum, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe = LeaderFocus;
            // For example, size "10" with index "0" fails the index test, so currentPageIndex and
            // totalRcdNum keep their defaults.
            if (intPageSize > 0 && intPageIndex > 0 && !string.IsNullOrWhiteSpace(sortFields))
            {
                result.currentPageIndex = intPageIndex;
                result.totalRcdNum = totalRcdNum;
            }
            return result;
        }
        #endregion

}
}
