/*
 * Data contract for one patrol task, carrying task state strings and the full PatrolPlan under
 * PlanInfo. The constructor sets the strings to "" and creates PlanInfo, whose own constructor in
 * turn creates the area, path and equipment objects.
 */
using System.Runtime.Serialization;
namespace VelroMex.Code.Entity.MyPlan
{
	/// <summary>
    /// 巡查计划任务对象
    /// </summary>
    [DataContract]
    public class PatrolTask
    {
        public PatrolTask()
        {
            TaskID = "";
            PlanFlowID = "";
            CaseNo = "";
            StartTime = "";
            EndTime = "";
            ArriveState = "";
            FeedBackState = "";
            IsRead = "";
            PlanInfo = new PatrolPlan();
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
        public string IsRead { get; set; }
        [DataMember(Order = 9)]
        public PatrolPlan PlanInfo { get; set; }
        /// <summary>
        /// Desc is not set by the constructor, so it stays null on a new task, unlike the other
        /// strings.
        /// </summary>
        [DataMember(Order = 10)]
        public string Desc { get; set; }
    }

}
