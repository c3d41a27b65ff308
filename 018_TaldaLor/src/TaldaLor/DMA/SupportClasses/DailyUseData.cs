/*
 * One day's day-time, night-time and total use, labelled by a date string.
 */
namespace CityServer.DMA.SupportClasses
{
    public class DailyUseData
    {
        public string date;
        public double dayUse;
        public double nightUse;
        public double totalUse;
    }
}
