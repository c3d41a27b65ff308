/*
 * Data contract for a patrol task that wraps the PatrolPlan it belongs to in PlanInfo. The
 * constructor sets its first seven strings to empty and creates a fresh plan, which in turn builds
 * its area, route and point objects.
 */
using System.Runtime.Serialization;

namespace CitySvr_Biz_BRARILIN.Entity
{
    /// <summary>
    /// 巡检任务对象类
    /// </summary>
    [DataContract]
    public class PatrolTask
    {
        public PatrolTask()
        {
            this.TaskID = "";
            this.PlanFlowID = "";
            this.CaseNo = "";
            this.StartTime = "";
            this.EndTime = "";
            this.ArriveState = "";
            this.FeedBackState = "";
            // Building the plan here gives a new task a full chain of non-null objects, down to
            // PlanInfo.PArea.
            this.PlanInfo = new PatrolPlan();
        }
        [DataMember(Order = 1)]
        public string TaskID { get; set; }
        [DataMember(Order = 2)]
        public string PlanFlowID { get; set; }
        [DataMember(Order = 3)]
        public string CaseNo { get; set; }
        [DataMember(Order = 4)]
        public string StartTime { get; set; }
        [DataMember(Order = 5)]
        public string EndTime { get; set; }
        [DataMember(Order = 6)]
        public string ArriveState { get; set; }
        [DataMember(Order = 7)]
        public string FeedBackState { get; set; }
        [DataMember(Order = 8)]
        public PatrolPlan PlanInfo { get; set; }
        /// <summary>
        /// PlanTaskType, PlanTaskDone and PRESSURE are not set in the constructor, so they stay
        /// null until assigned.
        /// </summary>
        [DataMember(Order = 9)]
        public string PlanTaskType { get; set; }
        [DataMember(Order = 10)]
        public string PlanTaskDone { get; set; }
        /// <summary>
        /// Shares Order 10 with PlanTaskDone; DataContractSerializer orders members with equal
        /// Order alphabetically.
        /// </summary>
        [DataMember(Order = 10)]//压力
        public string PRESSURE { get; set; }
    }

}
