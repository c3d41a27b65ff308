/*
 * Holds one delay record for a project as settable properties with no logic or checks. It ties a
 * CaseNO and an int ProjectID to plan times, the delay reason, the operator, supervisor fields and
 * the workflow stage. Times and yes/no flags are kept as strings, so readers get back whatever
 * format the writer used.
 */
using System.Collections.Generic;

namespace ValsaTix
{
	public class ProjectDelay
    {
        public int ID { get; set; }
        public string CaseNO { get; set; }
        public int ProjectID { get; set; }
        public string PlanStopTime { get; set; }
        /// <summary>
        /// Whole days as an int, 0 when never set, so an unset value and a zero-day plan read the
        /// same.
        /// </summary>
        public int PlanStopDays { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// 延期原因
        /// </summary>
        public string DelayReason { get; set; }
        public string OperateMan { get; set; }
        public int OperateManID { get; set; }
        public string OperateTime { get; set; }
        /// <summary>
        /// 是否经过领导审批
        /// </summary>
        public string IsDirectorApproved { get; set; }
        
        public string OldPlanRestartTime { get; set; }

        /// <summary>
        /// 停气通知单关联的CASE_NO
        /// </summary>
        public string Stop_CaseNO { get; set; }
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
        /// The class never creates this list, so it stays null until a caller assigns one and must
        /// be checked before iterating.
        /// </summary>
        public List<ProjectMessageInfo> FlowMessages { get; set; }
    }
}
