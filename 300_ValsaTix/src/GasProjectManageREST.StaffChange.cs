/*
 * Handles project staff changes: reading users by department and role, reading the users
 * dispatched to a project, and applying a change. Everything goes through a fresh CaseManageOper.
 */
using System.ServiceModel.Activation;
using Robot;
using CityServer.Lawer;
namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 项目人员变更
        public Results<User> GetChangeDeptRoleUser(string userID, string firstDeptName, string secondDeptName, string departName, string roleName, string userName)
        {
            Results<User> result = new Results<User>();
            string outCode = "";
            string outInfo = "";
            CaseManageOper cmo = new CaseManageOper();
            // outCode and outInfo are never given to the operation, so statusCode and errMsg
            // always go back empty; userID is not passed on either.
            result.getMe = cmo.GetChangeDeptRoleUserREST(firstDeptName, secondDeptName, departName, roleName, userName);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        public Results<string> GetDispatchedDeptRoleUser(string userID, string projectID)
        {
            Results<string> result = new Results<string>();
            string outCode = "";
            string outInfo = "";
            CaseManageOper cmo = new CaseManageOper();
            // The same holds here: the status strings stay empty and only projectID reaches the
            // operation.
            result.getMe = cmo.GetDispatchedDeptRoleUserREST(projectID);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            return result;
        }

        public Results<int> ChangeDeptRoleUser(string userID, ChangedUser changeUser)
        {
            Results<int> result = new Results<int>();
            string outCode = "";
            string outInfo = "";
            CaseManageOper cmo = new CaseManageOper();
            // The change is applied with its out status pair, and the integer result is wrapped.
            int returnValue = cmo.ChangeDeptRoleUser(changeUser, out outCode, out outInfo);
            result.say.statusCode = outCode;
            result.say.errMsg = outInfo;
            result.getMe.Add(returnValue);
            return result;
        }

        #endregion
    }
}
