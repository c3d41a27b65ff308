/*
 * Oracle stub of ILogin: UserLogin returns null and passes a new random Guid through its out
 * parameter, and UserLogOut always returns false.
 */
using System;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.IDAL;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.DBUtility;
namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.OracleDAL
{
    public class Login:ILogin
    {
        public string UserLogin(string userName, string password, out Guid guid)
        {
            guid = Guid.NewGuid();
            return null;
        }

        public bool UserLogOut(string guid)
        {
            return false;
        }
    }
}
