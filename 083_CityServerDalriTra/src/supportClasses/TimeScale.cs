/*
 * Lowercase tokens for the day, week, month and year scales, held as const values that are copied
 * into callers at compile time.
 */
using CityServer.DataTypes;
using System.ServiceModel;
using System.ServiceModel.Activation;

namespace CityServer.DalriTra.supportClasses
{
    public class TimeScale
    {
        public const string DAY = "day";

        public const string WEEK = "week";

        public const string MONTH = "month";

        public const string YEAR = "year";
    }
}
