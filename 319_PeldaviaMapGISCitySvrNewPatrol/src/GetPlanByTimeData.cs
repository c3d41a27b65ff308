/*
 * Serializable payload with one member, PlanList, a list of PatrolPlanbase entries that the
 * constructor starts empty, so a fresh object serializes an empty list rather than null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 根据时间获取历史方案返回数据类
    /// </summary>
    [DataContract]
    public class GetPlanByTimeData
    {
        /// <summary>
        /// 根据时间获取历史方案返回数据类
        /// </summary>
        public GetPlanByTimeData() 
        {
            PlanList = new List<PatrolPlanbase>();
        }


        /// <summary>
        /// 历史巡检方案ID集
        /// </summary>
        [DataMember(Order = 1)]
        public List<PatrolPlanbase> PlanList { get; set; }
    }
}
