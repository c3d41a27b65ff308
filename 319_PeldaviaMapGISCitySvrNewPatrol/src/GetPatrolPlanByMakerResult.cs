/*
 * Serializable response pairing a Status with GetMe, a list of PPPatrolPlan objects. The
 * constructor fills both, so an untouched instance serializes a default Status and no plans.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 根据方案类型和制定人获取巡检方案返回结果集描述类
    /// </summary>
    [DataContract]
    public class GetPatrolPlanByMakerResult
    {
        /// <summary>
        /// 根据方案类型和制定人获取巡检方案返回结果集描述类
        /// </summary>
        public GetPatrolPlanByMakerResult()
        {
            Say = new Status();
            GetMe = new List<PPPatrolPlan>();
        }


        /// <summary>
        /// 状态对象
        /// </summary>
        [DataMember(Order = 1)]
        public Status Say { get; set; }

        /// <summary>
        /// 巡检方案列表
        /// </summary>
        [DataMember(Order = 2)]
        public List<PPPatrolPlan> GetMe { get; set; }
    }
}
