/*
 * Implements ILogin without touching the database: UserLogin ignores userName and password, always
 * hands back a new random Guid and returns null, and UserLogOut always returns false.
 */
using System;
using System.Runtime.InteropServices;
using System.Data.SqlClient;

using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.IDAL;
namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.SqlServerDAL
{
    public class Login : ILogin
    {
        #region ILogin 成员


        public string UserLogin(string userName, string password, out Guid guid)
        {
            guid = Guid.NewGuid();

            return null;
        }

        #endregion

        #region ILogin 成员


        public bool UserLogOut(string guid)
        {
            return false;
        }

        #endregion
    }
}
