/*
 * A named index with its two limit values, limitAB and limitBC.
 */
namespace CityServer.DMA.SupportClasses
{
    public class EvalIndex
    {
        public string indexName;
        public double limitAB;
        public double limitBC;
    }
}
