/*
 * An index value row for an area, with time, score and index name, mostly strings.
 */
namespace CityServer.DMA2.Model
{
    public class Stockleakage
    {
        public int ID;
        public string IndexVal;
        public string IndexTime;
        public string score;
        public string IndexName;
        public string AreaName;
    }

}
