/*
 * Holds the summary of one workflow case step. The constructor fills every string with empty text
 * and every number with 0, so a new instance never has a null field. When a new case is created,
 * GetCaseInfoAndCreateCase in the report module sets only CaseName, CaseNo, ActiveID and ID0 and
 * leaves the rest at these defaults.
 */
namespace CitySvr_Biz_FenvoLor.Entity
{
    public class MaintainSimpleInfo
    {
        /// <summary>
        /// Any field a caller does not set keeps its empty or zero value here, so readers of the
        /// object need no null checks.
        /// </summary>
        public MaintainSimpleInfo()
        {
            this.ActiveID = 0;
            this.ActiveName = "";
            this.CaseName = "";
            this.CaseNo = "";
            this.FlowName = "";
            this.ID0 = 0;
            this.Opinion = "";
            this.PreStepUnderTakenManName = "";
            this.Position = "";
            this.ID = 0;
        }

        /// <summary>
        /// 当前活动ID
        /// </summary>
        public int ActiveID { get; set; }

        /// <summary>
        /// 当前活动名称
        /// </summary>
        public string ActiveName { get; set; }

        /// <summary>
        /// 案件名称
        /// </summary>
        public string CaseName { get; set; }

        /// <summary>
        /// 案件编号
        /// </summary>
        public string CaseNo { get; set; }

        /// <summary>
        /// 流程名称
        /// </summary>
        public string FlowName { get; set; }

        /// <summary>
        /// 该过程的ID（表明该活动是该案件的第几步，用于其他事件记录）
        /// </summary>
        public int ID0 { get; set; }

        /// <summary>
        /// 前一步审批人意见
        /// </summary>
        public string Opinion { get; set; }

        /// <summary>
        /// 前一步签收人
        /// </summary>
        public string PreStepUnderTakenManName { get; set; }

        /// <summary>
        /// 前一步签收人部门
        /// </summary>
        public string Position { get; set; }

        /// <summary>
        /// The case-creation path never sets this, so it stays 0 there; the step number travels in
        /// ID0 instead.
        /// </summary>
        public int ID { get; set; }


    }
}
