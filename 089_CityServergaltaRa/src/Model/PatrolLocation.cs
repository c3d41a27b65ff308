/*
 * Holds one track point: its time and converted coordinate text.
 */
namespace CityServer.galtara.Model
{
    public class PatrolLocation
    {
        public string time;
        public string pos;
        public PatrolLocation()
        {
            time = "";
            pos = "";
        }
    }
}
