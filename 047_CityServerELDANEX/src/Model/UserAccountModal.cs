/*
 * One account entry in the results of REST.GetAccountPeople.
 */
namespace CityServer.ELDANEX.Model
{
    public class UserAccountModal
    {
        public string userName;
        public string id;
        public string stationName;
    }
}
