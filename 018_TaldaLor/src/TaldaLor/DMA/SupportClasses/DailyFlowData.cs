/*
 * One day's maximum, MNF and average flow, labelled by a date string.
 */
namespace CityServer.DMA.SupportClasses
{
    public class DailyFlowData
    {
        public string date;
        public double maxFlow;
        public double mnfFlow;
        public double avgFlow;
    }
}
