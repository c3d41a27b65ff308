using System.Collections.Generic;

namespace TelnoDex
{
    /// <summary>
    /// 周期名称 (a maintenance cycle and its plan types in order; 181 holds the same class)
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
