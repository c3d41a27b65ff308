/*
 * One recipient parsed from SendMessage's JSON array: code, name, phone.
 */
namespace CityServer.TorroTia
{
    public class UserModel
    {
        public string userCode;
        public string userName;
        public string userPhone;
    }
}
