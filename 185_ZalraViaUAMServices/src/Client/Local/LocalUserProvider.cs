/*
 * Delegates credential checks and user lookups to a provider object whose type name comes from
 * config.LocalProvider.UserProvider. That object is created once, in the constructor. Each
 * interface method then passes its arguments and result through to it unchanged.
 */
using ZalraVia.UAMServices.Data;
using ZalraVia.UAMServices.Configuration;
using ZalraVia.Commons.Reflection;

namespace ZalraVia.UAMServices.Client.Local
{
	/// <summary>
	/// 用户和权限服务的本地客户端<p/>
	/// 通过配置文件中为User的UserProvider指定类型，
	/// 加载合适的UserProvider。
    /// </summary>
    public class LocalUserProvider : IUserProvider
    {
        /// <summary>
        /// Set only in the constructor and shared by all three forwarding methods.
        /// </summary>
        private IUserProvider m_ImplementsObject;
        
        /// <summary>
        /// 构造函数，构造本地的用户和权限服务
        /// </summary>
        /// <param name="config">本地的用户和权限服务的配置</param>
        public LocalUserProvider( UMAConfiguration config ) {
            string cls = config.LocalProvider.UserProvider;
            try {
            	Class clsObj = Class.ForName( cls );
            	// The `as` cast leaves this field null, rather than throwing, when the created
            	// object is not an IUserProvider, so the configured type must implement the
            	// interface.
            	m_ImplementsObject = clsObj.NewInstance() as IUserProvider;
            	
            } catch {
            	throw;
            }
        }
        
        public ValidateUserResult ValidateUser( string name, string password )
        {
            return m_ImplementsObject.ValidateUser(name, password);
        }
        public User GetUserByID( string userId )
        {
            return m_ImplementsObject.GetUserByID(userId);
        }
        public User GetUserByName( string userName )
        {
            return m_ImplementsObject.GetUserByName(userName);
        }
    }
}
