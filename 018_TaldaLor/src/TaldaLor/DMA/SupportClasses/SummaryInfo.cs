/*
 * Holds average, maximum, minimum and sum values.
 */
namespace CityServer.DMA.SupportClasses
{
    public class SummaryInfo
    {
        public double avg;
        public double max;
        public double min;
        public double sum;
    }
}
