/*
 * Serializable response carrying a Status and a single PPPatrolPlan. Because PatrolPlan starts as
 * a default plan, an unfilled response shows a plan with ID 0 and empty strings rather than null.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 获取巡查方案返回结果集
    /// </summary>
    [DataContract]
    public class GetPatrolPlanResult
    {
        /// <summary>
        /// 获取巡查方案返回结果集
        /// </summary>
        public GetPatrolPlanResult() 
        {
            Say = new Status();
            PatrolPlan = new PPPatrolPlan();
        }


        /// <summary>
        /// 状态描述对象
        /// </summary>
        [DataMember(Order = 1)]
        public Status Say { get; set; }

        /// <summary>
        /// 巡查方案
        /// </summary>
        [DataMember(Order = 2)]
        public PPPatrolPlan PatrolPlan { get; set; }
    }
}
