/*
 * Holds one survey request for a project. It covers the survey time, planned start and finish
 * times, plan text and file, the starter, and the director with an approval flag. It also holds
 * the survey result and the workflow stage. FlowMessages is null until a caller assigns a list.
 */
using System.Collections.Generic;

namespace ValsaTix
{
    public class ProjectSurvey
    {
        public int ID { get; set; }
        public string CaseNO { get; set; }
        public int ProjectID { get; set; }
        public string SurveyTime { get; set; }
        public string Message { get; set; }
        public string PlanStartTime { get; set; }
        public string PlanFinishTime { get; set; }
        public string PlanDescription { get; set; }
        public string PlanFile { get; set; }
        public string IsDirectorApproved { get; set; }
        public string StartMan { get; set; }
        public int StartManID { get; set; }
        public string Director { get; set; }
        public int DirectorID { get; set; }
        public string SurveyResult { get; set; }
        /// <summary>
        /// 工作流信息
        /// </summary>
        public string Stage { get; set; }
        public string NextUserID { get; set; }

        public List<ProjectMessageInfo> FlowMessages { get; set; }
    }
}
