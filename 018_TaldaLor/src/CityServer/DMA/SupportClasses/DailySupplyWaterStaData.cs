/*
 * Carries one area's daily supply statistics as public fields; the supply and mnf values follow
 * the same four-field pattern, and appearTime stays a string.
 */
namespace CityServer.DMA.SupportClasses
{
    public class DailySupplyWaterStaData
    {
        public string parentName;
        public string areaName;
        public string id;
        public double lastAveSupply;
        public double currentSupply;
        public double eveSupply;
        public double zjl;
        public double lastAveMnf;
        public double currentMnf;
        public double eveMnf;
        public double zjlMnf;
        public string appearTime;
    }
}
