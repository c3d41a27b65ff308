/*
 * Holds one stop record for a project as unchecked settable properties. It covers the planned stop
 * time and days, message, operator, director approval flag, supervisor fields, constructor opinion
 * and the workflow stage with the next user. Apart from the IDs, PlanStopDays is the only numeric
 * value; all times and flags are strings.
 */
using System.Collections.Generic;

namespace ValsaTix
{
    public class ProjectStop
    {
        public int ID { get; set; }
        public string CaseNO { get; set; }
        public int ProjectID { get; set; }
        public string PlanStopTime { get; set; }
        /// <summary>
        /// Reads 0 when never set, so a missing value and a zero-day plan cannot be told apart.
        /// </summary>
        public int PlanStopDays { get; set; }
        public string Message { get; set; }
        public string OperateMan { get; set; }
        public int OperateManID { get; set; }
        public string OperateTime { get; set; }
        /// <summary>
        /// 是否经过领导审批
        /// </summary>
        public string IsDirectorApproved { get; set; }
        /// <summary>
        /// 监管人/单位名称
        /// </summary>
        public string Supervisor { get; set; }
        /// <summary>
        /// 监管单位ID
        /// </summary>
        public string SupervisorID { get; set; }
        /// <summary>
        /// 监管时间
        /// </summary>
        public string SuperviseTime { get; set; }
        /// <summary>
        /// 监理所填写的重开恢复时间
        /// </summary>
        public string SuperviseDescription { get; set; }

        /// <summary>
        /// 工作流信息
        /// </summary>
        public string Stage { get; set; }
        public string NextUserID { get; set; }

        /// <summary>
        /// Left null by the class; assign a list before adding messages to it.
        /// </summary>
        public List<ProjectMessageInfo> FlowMessages { get; set; }

        /// <summary>
        /// 施工方并队意见
        /// </summary>
        public string ConstructorOpinion { get; set; }
        public string ConstructorDescription { get; set; }
    }
}
