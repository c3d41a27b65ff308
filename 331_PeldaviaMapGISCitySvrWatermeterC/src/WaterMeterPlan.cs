using System;

namespace Peldavia.MapGISCitySvr.WatermeterCopyoutService
{
    /// <summary>
    /// 抄表计划实体类
    /// </summary>
    public class WaterMeterPlan
    {
        /// <summary>
        /// ID
        /// </summary>
        public int ID { get; set; }

          /// <summary>
        /// 计划编码
        /// </summary>
        public string PlanCode { get; set; }
        
        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 计划名称
        /// </summary>
        public string PlanName { get; set; }


        /// <summary>
        /// 巡检员编号
        /// </summary>
        public int PatrolManID { get; set; }

        /// <summary>
        /// 巡检员编码
        /// </summary>
        public string PatrolManCode { get; set; }

        /// <summary>
        /// 巡检员姓名
        /// </summary>
        public string PatrolManName { get; set; }
        
        /// <summary>
        /// 添加人
        /// </summary>
        public string AddMan { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime? AddTime { get; set; }
        
        /// <summary>
        /// 分配人
        /// </summary>
        public string AssignMan { get; set; }
             
        /// <summary>
        /// 分配时间
        /// </summary>
        public DateTime? AssignTime { get; set; }

        /// <summary>
        /// 执行时间
        /// </summary>
        public DateTime? ExecuteTime { get; set; }


        /// <summary>
        /// 抄表月份
        /// </summary>
        public string YearMonth { get; set; }

        /// <summary>
        /// 资源Id
        /// </summary>
        public int ResourceID { get; set; }

        /// <summary>
        /// 服务区域
        /// </summary>
        public string PlanArea { get; set; }
    }
}
