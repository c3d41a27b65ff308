/*
 * Serializable payload holding four independent lists: patrol plans, task cycle ID strings,
 * per-point state details, and cycle colour strings. The constructor makes all four empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Peldavia.MapGISCitySvr.NewPatrol
{
    /// <summary>
    /// 根据时间获取历史方案数据类
    /// </summary>
    [DataContract]
    public class GetPTTaskData
    {
        /// <summary>
        /// 根据时间获取历史方案数据类
        /// </summary>
        public GetPTTaskData() 
        {
            PatrolPlans = new List<PPPatrolPlan>();
            PlanCycleID = new List<string>();
            // Nothing in this class keeps this list aligned with PlanCycleID or equal to it in
            // length, so code that pairs them by index must check both counts.
            PlanKeyPoints = new List<PPPointStateDetail>();
            CycleColor = new List<string>();
        }


        /// <summary>
        /// 历史巡检方案集
        /// </summary>
        [DataMember(Order = 1)]
        public List<PPPatrolPlan> PatrolPlans { get; set; }

        /// <summary>
        /// 历史巡检任务ID集
        /// </summary>
        [DataMember(Order = 2)]
        public List<string> PlanCycleID { get; set; }

        /// <summary>
        /// 方案点位相关状态的集合,与PlanCycleID对相连
        /// </summary>
        [DataMember(Order = 3)]
        public List<PPPointStateDetail> PlanKeyPoints { get; set; }

        /// <summary>
        /// 周期颜色状态
        /// </summary>
        [DataMember(Order = 4)]
        public List<string> CycleColor { get; set; }
    }
}
