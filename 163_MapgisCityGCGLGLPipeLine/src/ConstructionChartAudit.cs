/*
 * Records the construction-drawing review for one project and bid section. It holds the design,
 * construction, use, supervision and other units involved, the project lead, the planned start and
 * end times, the review date and the last operator. All fields, dates included, are strings.
 */
using DatabaseDAL;

namespace MapgisCity_GCGL_GL_PipeLine
{
    /// <summary>
    /// 施工图审查情况
    /// </summary>
    public class ConstructionChartAudit
    {
        /// <summary>
        /// All thirteen properties start as empty strings, so nothing read from a new instance is
        /// null.
        /// </summary>
        public ConstructionChartAudit()
        {
            ProjectID = "";
            BidSectionID = "";
            DesignDepart = "";
            ConstructionDepart = "";
            PlanStartTime = "";
            PlanEndTime = "";
            AuditTime = "";
            OperateMan = "";
            OperateTime = "";
            UseDepart = "";
            SupervisionDepart = "";
            ProjectTakeMan = "";
            OtherDepart = "";
        }

        /// <summary>
        /// These key fields pair the review with one project's bid section.
        /// </summary>
        public string ProjectID { get; set; }
        public string BidSectionID { get; set; }
        /// <summary>
        ///勘察设计单位
        /// </summary>
        public string DesignDepart { get; set; }
        /// <summary>
        /// 施工单位
        /// </summary>
        public string ConstructionDepart { get; set; }
        /// <summary>
        /// 计划开始时间
        /// </summary>
        public string PlanStartTime { get; set; }
        /// <summary>
        /// 计划结束时间
        /// </summary>
        public string PlanEndTime { get; set; }
        /// <summary>
        /// 施工图审查日期
        /// </summary>
        public string AuditTime { get; set; }
        /// <summary>
        /// OperateMan and OperateTime record who last wrote this record and when, both as
        /// unformatted text.
        /// </summary>
        public string OperateMan { get; set; }
        public string OperateTime { get; set; }
        /// <summary>
        /// 使用单位
        /// </summary>
        public string UseDepart { get; set; }
        /// <summary>
        /// 监理单位
        /// </summary>
        public string SupervisionDepart { get; set; }
        /// <summary>
        /// 项目负责人
        /// </summary>
        public string ProjectTakeMan { get; set; }
        /// <summary>
        /// 其他
        /// </summary>
        public string OtherDepart { get; set; }
    }
}
