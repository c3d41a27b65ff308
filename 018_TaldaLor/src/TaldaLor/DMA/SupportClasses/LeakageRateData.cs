/*
 * An area id and name with a single leakage rate.
 */
namespace CityServer.DMA.SupportClasses
{
    public class LeakageRateData
    {
        public string id;
        public string areaName;
        public double rate;
    }
}
