/*
 * Pairs a time-range label with one statistic, both as text.
 */
namespace CityServer.galtara.Model
{
    public class values
    {
        public string time;
        public string value;
        public values()
        {
            time = "";
            value = "";
        }
    }
}
