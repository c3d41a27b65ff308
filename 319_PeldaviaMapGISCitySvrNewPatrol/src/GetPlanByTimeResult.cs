/*
 * Serializable response wrapper pairing a Status with a GetPlanByTimeData payload in GetMe. Both
 * are created in the constructor, so an unfilled response carries a default Status and an empty
 * PlanList.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 根据时间获取历史方案返回结果集
    /// </summary>
    [DataContract]
    public class GetPlanByTimeResult
    {
        /// <summary>
        /// 根据时间获取历史方案返回结果集
        /// </summary>
        public GetPlanByTimeResult()
        {
            Say = new Status();
            GetMe = new GetPlanByTimeData();
        }


        /// <summary>
        /// 状态对象
        /// </summary>
        [DataMember(Order = 1)]
        public Status Say { get; set; }

        /// <summary>
        /// 数据结果集
        /// </summary>
        [DataMember(Order = 2)]
        public GetPlanByTimeData GetMe { get; set; }
    }
}
