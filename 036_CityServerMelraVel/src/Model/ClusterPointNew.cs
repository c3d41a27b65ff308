using MapGISCitySvr_Patrol_Standard;
using MapGISCitySvr_Patrol_Standard.Entity;


namespace CityServer.MelraVel.Model
{
    /// <summary>
    /// 聚类点信息
    /// </summary>
    public class ClusterPointNew : ClusterPoint
    {
        /// <summary>
        /// 地址
        /// </summary>
        public string address;
        /// <summary>
        /// 停留时间
        /// </summary>
        public string stayTime;

        /// <summary>
        /// 构造方法
        /// </summary>
        public ClusterPointNew()
        {

        }

    }

}
