/*
 * Serializable payload with one member, TraceList, a list of OneHisPosition entries. It starts
 * empty, so a fresh object serializes no points instead of null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 获取巡检方案历史轨迹返回数据类
    /// </summary>
    [DataContract]
    public class GetPlanTraceData
    {
        /// <summary>
        /// 获取巡检方案历史轨迹返回数据类
        /// </summary>
        public GetPlanTraceData() 
        {
            TraceList = new List<OneHisPosition>();
        }


        /// <summary>
        /// 历史轨迹点集
        /// </summary>
        [DataMember(Order = 1)]
        public List<OneHisPosition> TraceList { get; set; }
    }
}
