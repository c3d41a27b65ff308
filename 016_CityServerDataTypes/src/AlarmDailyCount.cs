/*
 * Plain data holder pairing a name with a floating-point count.
 */
using MongoDB.Bson.Serialization.Attributes;
using MongoDB.Bson;

namespace CityServer.DataTypes
{
    public class AlarmDailyCount
    {
        public string name;
        public double count;
    }
}
