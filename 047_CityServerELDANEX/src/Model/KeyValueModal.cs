/*
 * One flow group's patrol totals as filled by REST.GetPatrolList.
 */
namespace CityServer.ELDANEX.Model
{
    public class KeyValueModal
    {
        public string name;
        public int arriveCount;
        public int sum;
    }
}
