/*
 * A current rate, last year's average rate and two comparison rates named tbRate and hbRate.
 */
namespace CityServer.DMA.SupportClasses
{
    public class TrendRateData
    {
        public double rate;
        public double lastYearAvgRate;//去年
        public double tbRate;//同比
        public double hbRate;//环比
    }
}
