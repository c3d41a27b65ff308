/*
 * Pairs a cycle name with a list of plan type strings; the constructor sets both to empty,
 * non-null values, so callers can append without null checks.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MapGISCitySvr_Patrol_Standard.Module
{
    /// <summary>
    /// 周期名称
    /// </summary>
    public class PlanTypeInfo
    {
        /// <summary>
        /// 周期名称
        /// </summary>
        public string cycleName;

        /// <summary>
        /// 周期名称列表
        /// </summary>
        public List<string> planTypeList;

        public PlanTypeInfo()
        {
            this.cycleName = string.Empty;
            this.planTypeList = new List<string>();
        }        
    }
}
