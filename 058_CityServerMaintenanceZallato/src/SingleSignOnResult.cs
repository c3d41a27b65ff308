/*
 * Carries a sign-on response: a message, a code and the returned login name.
 */
namespace CityServer.Maintenance.Zallato
{
    public class SingleSignOnResult
    {
        public string msg;
        public string code;
        public UserInfo data;
    }

    public class UserInfo
    {
        public string loginName;
    }
}
