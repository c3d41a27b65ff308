/*
 * Holds the settings filled in by ConfigurationLoader. The three sub-objects are created once and
 * exposed through getters only, so the loader changes them in place rather than replacing them.
 * Only UseLocalProvider is settable on this object itself.
 */
using System;
using System.Collections;

namespace ZalraVia.UAMServices.Configuration
{
	/// <summary>
	/// 用户和权限服务（UAM）的配置类
	/// </summary>
    public class UMAConfiguration
	{
		/// <summary>
		/// 构造函数，创建配置类
		/// </summary>
    	public UMAConfiguration()
    	{
    		// Because local is the default, a document without a using element makes
    		// ProviderFactory build a LocalUserProvider.
    		this.UseLocalProvider = true;
    	}
    	
    	private bool m_UseLocalProvider;
    	/// <summary>
    	/// 是否使用本地的用户提供程序，否则使用远程的
    	/// </summary>
        public bool UseLocalProvider {
            get { return m_UseLocalProvider; }
            set { m_UseLocalProvider = value; }
        }
        
        private LocalProviderConfig m_LocalProvider = new LocalProviderConfig();
        /// <summary>
        /// 本地提供程序的相关配置
        /// </summary>
        public LocalProviderConfig LocalProvider {
            get { return m_LocalProvider; }
        }
        
        private RemoteProviderConfig m_RemoteProvider = new RemoteProviderConfig();
        /// <summary>
        /// 远程提供程序的相关配置
        /// </summary>
        public RemoteProviderConfig RemoteProvider {
            get { return m_RemoteProvider; }
        }
        
        private ServiceConfig m_ServiceConfig = new ServiceConfig();
        /// <summary>
        /// Web服务的相关配置
        /// </summary>
        public ServiceConfig ServiceConfig {
            get { return m_ServiceConfig; }
        }
        
        
    }
    
    /// <summary>
    /// 本地用户和权限服务的配置
    /// </summary>
    public class LocalProviderConfig {
        /// <summary>
        /// Null until a document supplies local/userProvider. LocalUserProvider reads this value
        /// when it is constructed.
        /// </summary>
        private string m_UserProvider;
        /// <summary>
        /// 用户提供程序的类型名称
        /// </summary>
        public string UserProvider {
            get { return m_UserProvider; }
            set { m_UserProvider = value; }
        }
        
        private string m_DepartmentProvider;
        /// <summary>
        /// 部门提供程序的类型名称
        /// </summary>
        public string DepartmentProvider {
            get { return m_DepartmentProvider; }
            set { m_DepartmentProvider = value; }
        }
    }
    
	/// <summary>
	/// 用户和权限Web服务的配置
	/// </summary>
    public class ServiceConfig {
        /// <summary>
        /// False unless a service element sets start to "true".
        /// </summary>
        private bool m_StartService;
        /// <summary>
        /// 是否启动Web服务
        /// </summary>
        public bool StartService {
            get { return m_StartService; }
            set { m_StartService = value; }
        }
        
        /// <summary>
        /// Maps account name to password as the loader stores them. The comparer makes lookups
        /// ignore case under the current culture. Being a non-generic Hashtable, its values come
        /// back typed as object.
        /// </summary>
        private Hashtable m_Accounts = new Hashtable(StringComparer.CurrentCultureIgnoreCase);
        /// <summary>
        /// 具有调用Web服务权限的账号集合
        /// </summary>
        public Hashtable Accounts {
            get { return m_Accounts; }
        }
    }
}
