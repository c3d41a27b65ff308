using System;

namespace Peldavia.MapGISCitySvr.WatermeterCopyoutService
{
    /// <summary>
    /// 分配计划实体类
    /// </summary>
    public class AssignPlan
    {
        /// <summary>
        /// 巡检员编号
        /// </summary>
        public int CheckerID { get; set; }

        /// <summary>
        /// 巡检员编码
        /// </summary>
        public string CheckerCode { get; set; }

        /// <summary>
        /// 巡检员姓名
        /// </summary>
        public string CheckerName { get; set; }

        /// <summary>
        /// 巡检部门
        /// </summary>
        public string PatrolDept { get; set; }

        /// <summary>
        /// 执行时间
        /// </summary>
        public DateTime ExecuteTime { get; set; }

        /// <summary>
        /// 分配人
        /// </summary>
        public string AssignMan { get; set; }

        /// <summary>
        /// 计划编号
        /// </summary>
        public int PlanID { get; set; }

        /// <summary>
        /// 抄表月份
        /// </summary>
        public string YearMonth { get; set; }

        /// <summary>
        /// 计划编码
        /// </summary>
        public string PlanCode { get; set; }

        /// <summary>
        /// 计划名称
        /// </summary>
        public string PlanName { get; set; }

        /// <summary>
        /// 计划描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 关联的资源ID
        /// </summary>
        public int ResourceID { get; set; }
    }
}
