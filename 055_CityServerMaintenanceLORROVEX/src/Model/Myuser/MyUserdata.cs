/*
 * Holds a user's name and id, both kept as strings.
 */
namespace CityServer.Maintenance.LORROVEX.Model.Myuser
{
    public class MyUserData
    {
        public string usename { get; set; }

        public string userid { get; set; }
    }

}
