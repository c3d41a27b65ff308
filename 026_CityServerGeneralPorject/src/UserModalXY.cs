/*
 * Holds a user name and password as two plain string fields.
 */
namespace CityServer.GeneralPorject
{
    public class UserModalXY
    {
        public string userName;
        public string password;
    }
}
