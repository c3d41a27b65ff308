/*
 * Exposes the provider held by ProviderFactory as web methods. Every call forwards to that one
 * shared instance and returns its result unchanged. HelloWorld returns a fixed string and touches
 * no provider.
 */
using System.Web.Services;
using System.ComponentModel;
using ZalraVia.UAMServices.Data;
using ZalraVia.UAMServices;

namespace ZalraVia.UAMServices.Services
{
    /// <summary>
    ///User_SVC 的摘要说明
    ///通过本Web服务，远程访问用户和权限提供程序
    /// </summary>
    [WebService(Namespace = "http://uam-services.example/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [ToolboxItem(false)]
    public class UserProviderSVC : System.Web.Services.WebService
    {
    	[WebMethod]
        public string HelloWorld()
        {
            return "Hello World";
        }
        
    	[WebMethod]
    	public ValidateUserResult ValidateUser( string name, string password ) {
    		// The first call to any provider method here triggers configuration loading and
    		// provider creation through ProviderFactory.
    		return ProviderFactory.UserProvider.ValidateUser(name, password);
    	}
    	
    	[WebMethod]
    	public User GetUserByID( string userId ) {
    		return ProviderFactory.UserProvider.GetUserByID(userId);
    	}
    	
    	[WebMethod]
    	public User GetUserByName( string userName ) {
    		return ProviderFactory.UserProvider.GetUserByName(userName);
    	}
    }
}
