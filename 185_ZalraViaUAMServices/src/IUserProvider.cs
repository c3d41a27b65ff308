using ZalraVia.UAMServices.Data;

namespace ZalraVia.UAMServices
{
	/// <summary>
	/// 用户服务的接口
	/// </summary>
    public interface IUserProvider
    {
        /// <summary>
        /// 验证用户是否合法
        /// </summary>
        /// <param name="name">用户登录名</param>
        /// <param name="password">密码</param>
        /// <returns>验证的结果</returns>
        ValidateUserResult ValidateUser( string name, string password );
        /// <summary>
        /// 通过ID获得用户
        /// </summary>
        /// <param name="userId">用户的ID</param>
        /// <returns>用户对象</returns>
        User GetUserByID( string userId );
        /// <summary>
        /// 获得用户，通过登录账号的名称
        /// </summary>
        /// <param name="userName">用户的登录账号</param>
        /// <returns>用户对象</returns>
        User GetUserByName( string userName );
        
    }
}
