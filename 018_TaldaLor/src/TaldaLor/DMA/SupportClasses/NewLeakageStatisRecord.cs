/*
 * A text label with a count and an integer pj.
 */
namespace CityServer.DMA.SupportClasses
{
    public class NewLeakageStatisRecord
    {
        public string info;
        public int count;
        public int pj;
    }
}
