/*
 * Holds one patroller's id, name, latest time and converted position, all as strings that start
 * empty.
 */
namespace CityServer.galtara.Model
{
    public class RealtimeLocation
    {
        public string patrolId;
        public string name;
        public string pos;
        public string time;
        public RealtimeLocation()
        {
            patrolId = "";
            name = "";
            pos = "";
            time = "";
        }
    }
}
