/*
 * Staff login and logout are passed straight to one data-layer object, which the factory creates
 * once and every Login instance shares. Neither method checks input or changes the result, so the
 * return values and the issued guid come from the data layer.
 */
using System;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.Model;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.DALFactory;
using Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.IDAL;
namespace Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.BLL
{
    /// <summary>
    /// 巡检人员登录
    /// </summary>
    public class Login
    {
        //IDAL.ILogin类型的dalLogin变量得到了为抽象工厂，也就是只定义了方法没有具体实现，这样就可以不与具体实现类耦合了
        private static readonly ILogin dalLogin = Peldavia.MapGISCitySvr.PatrolService.DatabaseOper.DALFactory.DataAccess.CreateLogin();

        /// <summary>
        /// 管理员用户登录
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="guid"></param>
        /// <returns>-1：无权限 0：登陆失败  1：登陆成功</returns>
        public string UserLogin(string userName, string password,out Guid guid  )
        {
            // The out guid is filled in by the data-layer call, and this method passes it on
            // unchanged.
            return dalLogin.UserLogin(userName, password, out guid);
        }

        /// <summary>
        /// The guid comes in as a string, unlike the Guid that UserLogin hands out, and is passed
        /// on without being parsed.
        /// </summary>
        public bool UserLogOut(string guid)
        {
            return dalLogin.UserLogOut(guid);
        }
    }
}
