/*
 * Provides user management helpers: listing the names of the host's Windows services, a user
 * manager edit call, and a menu tree for a user.
 */
using System.ServiceProcess;
using Robot;
using CityServer.Lawer;

namespace ValsaTix
{
    public partial class GasProjectManageREST : IGasProjectManageREST
    {
        #region 用户管理
        public string ServiceTest(string test)
        {
            string result = "";
            ServiceController[] services;
            try
            {
                services = ServiceController.GetServices();
            }
            catch (System.NotImplementedException)
            {
                // The Windows services' list: Mono has no service control manager to read it from.
                throw new System.ServiceModel.Web.WebFaultException(System.Net.HttpStatusCode.NotImplemented);
            }
            foreach (ServiceController service in services)
            {
                string serviceName = service.ServiceName;
                // Each name is followed by a comma, so two services A and B give "A,B,", and no
                // services give an empty string.
                result = result + serviceName + ",";
            }
            return result;
        }

        public string UserManagerEdit()
        {
            UserManagerOper umo = new UserManagerOper();
            // The operation's string is returned bare.
            return umo.UserManagerEdit();
        }

        public Results<string> GetMenTreeByUserID(string userID)
        {
            Results<string> result = new Results<string>();
            string outInfo = "";
            UserManagerOper umo = new UserManagerOper();
            // Only error text comes back, so statusCode stays at its default.
            string returnValue = umo.GetMenTreeByUserID(userID, out outInfo);
            result.getMe.Add(returnValue);
            result.say.errMsg = outInfo;
            return result;
        }
        #endregion
    }
}
