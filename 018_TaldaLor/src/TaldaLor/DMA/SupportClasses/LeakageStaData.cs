/*
 * One period's supply, leakage volume, leakage rate and base leakage rate, labelled by staTime.
 */
namespace CityServer.DMA.SupportClasses
{
    public class LeakageStaData
    {
        public string staTime;
        public double supplyWater;
        public double leakageWater;
        public double leakageRate;
        public double baseLeakageRate;
    }
}
