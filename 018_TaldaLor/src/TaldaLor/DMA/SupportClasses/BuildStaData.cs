/*
 * Counters for total, in-progress, planned and completed builds, plus last month's daily supply.
 */
using CityServer.Lawer;

namespace CityServer.DMA.SupportClasses
{
    public class BuildStaData
    {
        public int buildTotal;
        public int buildingNum;
        public int planNum;
        public int completeNum;
        public double lastMonthDailySupply;
    }
}
