/*
 * Statistic kinds, each a distinct power of two so several can be combined bitwise.
 */
using CityManagerNet;
using MapgisCity.PatrolManager;
using System.Web;

namespace CityPatrol.PatrolStatistic
{
    public enum StatisticItem
    {
        RealMil = 0x01, Mil = 0x02, RealTimeLen = 0x04, TimeLen = 0x08, Arrive = 0x10, Feedback = 0x20, EventNum = 0x40, OutRange = 0x80
    }

}
