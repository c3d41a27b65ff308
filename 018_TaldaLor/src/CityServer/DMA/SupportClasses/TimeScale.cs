/*
 * Gives string constants for the day, week, month and year scales, so callers compare against one
 * shared value.
 */
namespace CityServer.DMA.SupportClasses
{
    public class TimeScale
    {
        public const string DAY = "day";
        public const string WEEK = "week";
        public const string MONTH = "month";
        public const string YEAR = "year";
    }
}
