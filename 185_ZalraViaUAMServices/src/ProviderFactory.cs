/*
 * Creates one IUserProvider for the process from the loaded configuration: local when
 * UseLocalProvider is true, otherwise remote. The choice is made on first access and kept.
 */
using ZalraVia.UAMServices.Configuration;
using ZalraVia.UAMServices.Client.Remote;
using ZalraVia.UAMServices.Client.Local;

namespace ZalraVia.UAMServices
{
	/// <summary>
	/// 不同Provider的工厂
	/// </summary>
    public class ProviderFactory
    {
        private static IUserProvider m_UserProvider;
    	/// <summary>
    	/// 用户提供程序
    	/// </summary>
        public static IUserProvider UserProvider {
            get {
            	if ( m_UserProvider == null )
            	{
            		UMAConfiguration cfg = ConfigurationLoader.UMAConfiguration;
            		if ( cfg.UseLocalProvider )
            		{
            			// If this constructor throws, the field stays null, and the next access
            			// tries again.
            			m_UserProvider = new LocalUserProvider(cfg);
            		} else {
            			m_UserProvider = new RemoteUserProvider(cfg);
            		}
            	}
                return m_UserProvider;
            }
        }
        
    }
}
