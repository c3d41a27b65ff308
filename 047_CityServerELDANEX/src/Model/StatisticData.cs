/*
 * One 事件状态 value with its event count, built by GetEventStateCount.
 */
namespace CityServer.ELDANEX.Model
{
    public class StatisticData
    {
        public string state;
        public int count;

    }
}
