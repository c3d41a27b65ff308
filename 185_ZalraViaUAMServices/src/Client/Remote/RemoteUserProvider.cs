/*
 * Implements IUserProvider for the remote setting. It keeps none of the configuration it is given,
 * and every member throws NotSupportedException, so selecting remote makes each call fail.
 */
using System;
using ZalraVia.UAMServices.Configuration;
using ZalraVia.UAMServices.Data;
using ZalraVia.UAMServices;

namespace ZalraVia.UAMServices.Client.Remote
{
    public class RemoteUserProvider : IUserProvider
    {
    	public RemoteUserProvider(UMAConfiguration config) {
    		
    	}
    	
    	
    	public ValidateUserResult ValidateUser(string name, string password) {
 			throw new NotSupportedException();
    	}
    	
    	
    	public User GetUserByID(string userId) {
    		throw new NotSupportedException();
    	}
    	
    	
    	public User GetUserByName(string userName) {
    		throw new NotSupportedException();
    	}
    }
}
