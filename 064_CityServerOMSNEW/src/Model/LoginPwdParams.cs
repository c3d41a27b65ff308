/*
 * Holds three password settings: two integer values and one string.
 */
using System.Web;

namespace CityServer.OMSNew.Model
{
    /// <summary>
    /// 密码参数
    /// </summary>
    public class LoginPwdParams
    {
        public int UserPasswordSolution;
        public int OpenComplexPwdLogin;
        public string SimplePasswordLogin;
    }
}
