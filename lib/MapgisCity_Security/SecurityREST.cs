using CityServer.Lawer;
using RalveNia.DAL.Common_Model.Security;

namespace MapgisCity_Security.Code.Common
{
    /// <summary>
    /// The security service's sign-in that 315's mobile login calls: the user's name and password
    /// checked for the system the login names (219's RalveNia.BLL.Common_Security.Security, on the
    /// FLOW_USERS of the business database), from the client's address.
    /// </summary>
    public class SecurityREST
    {
        public UserObject UserLogin(UserLogin userLogin)
        {
            return RalveNia.BLL.Common_Security.Security.UserLogin(userLogin.UserName, userLogin.Password, userLogin.SystemType, DBTool.GetClientIP());
        }
    }
}
