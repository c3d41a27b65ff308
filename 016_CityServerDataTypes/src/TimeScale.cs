/*
 * String constants day, week, month and year that name time scales.
 */
namespace CityServer.DataTypes
{
    public class TimeScale
    {
        public const string DAY = "day";
        public const string WEEK = "week";
        public const string MONTH = "month";
        public const string YEAR = "year";
    }
}
