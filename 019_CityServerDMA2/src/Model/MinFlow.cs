/*
 * Minimum flow value for one area at a given time, stored as text.
 */
namespace CityServer.DMA2.Model
{
    public class MinFlow
    {
        public int ID;
        public int AreaID;
        public string MNF;
        public string IndexTime;
        public string AreaName;
    }
}
