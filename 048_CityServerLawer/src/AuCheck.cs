/*
 * Plain JSON shapes: the identity carried in the authorizationID cookie, and the authentication
 * switches read from OMSConfig.txt.
 */
namespace CityServer.Lawer
{
    public class AuthorizationInfo
    {
        public string ip;
        public string userName;
        public string time;
    }
    public class AuCheck
    {
        public string time;
        public bool auIDCheck = false;
        public string publishIP;
        public string threeUserForInterface;
    }

}
