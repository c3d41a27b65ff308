/*
 * Serializable response wrapper pairing a Status with a GetPlanTraceData payload in GetMe. The
 * constructor creates both, so an unfilled response serializes a default Status and an empty
 * TraceList.
 */
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 获取巡检方案历史轨迹返回结果集
    /// </summary>
    [DataContract]
    public class GetPlanTraceResult
    {
        /// <summary>
        /// 获取巡检方案历史轨迹返回结果集
        /// </summary>
        public GetPlanTraceResult()
        {
            Say = new Status();
            GetMe = new GetPlanTraceData();
        }


        /// <summary>
        /// 状态描述对象
        /// </summary>
        [DataMember(Order = 1)]
        public Status Say { get; set; }

        /// <summary>
        /// 历史轨迹列表
        /// </summary>
        [DataMember(Order = 2)]
        public GetPlanTraceData GetMe { get; set; }
    }
}
