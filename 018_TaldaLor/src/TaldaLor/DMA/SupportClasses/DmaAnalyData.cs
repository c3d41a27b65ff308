/*
 * One analysis row per area: id, name, polygon text, supply, registered and sold water, leakage
 * rate and NRW rate.
 */
namespace CityServer.DMA.SupportClasses
{
    public class DmaAnalyData
    {
        public string id;
        public string areaName;
        public string geometry;
        public double supply;
        public double registerWater;
        public double saleWater;
        public double leakageRate;
        public double nrwRate;
    }
}
