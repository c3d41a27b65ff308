/*
 * Plain per-user arrival and feedback tallies, plus the tallies for one time point in
 * OneArriveModel; counts are carried as strings, and every field starts null.
 */
namespace CityServer.DorleLix
{
    public class StaticArriveModel
    {
        public string userName;
        public string userID;
        public string arrive;
        public string arriveSum;
        public string feedBack;
        public string feedBackSum;
        public string cnt;
    }

    /// <summary>
    /// 本月到位时间点次数实体
    /// </summary>
    public class OneArriveModel
    {
        public string time;
        public string arrive;
        public string feedBack;
    }
}
