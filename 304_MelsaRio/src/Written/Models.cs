/*
 * Plain data holders for the service's answers. ApplyBackModel, ApplyPostponeModel,
 * CaseTimeOutModel and HotlineCase carry only auto-properties with no behavior, and their readers
 * fill them one property at a time. Every string property starts as "", so a field a reader leaves
 * unset holds an empty string rather than null. AreaAdministratorAccept declares no members at
 * all.
 */
namespace MelsaRio
{
    // The answers' items, with the members their readers set (ApplyInfoOper, StaticOper, WorkFlowManageOper.Members.cs).

    public class ApplyBackModel
    {
        /// <summary>
        /// A reader can still assign null to any of these properties; the "" default only covers
        /// fields left untouched.
        /// </summary>
        public string ID { get; set; } = "";
        public string caseNo { get; set; } = "";
        public string applyMan { get; set; } = "";
        public string applyReason { get; set; } = "";
        public string applyTime { get; set; } = "";
        public string acceptCont { get; set; } = "";
        public string address { get; set; } = "";
    }

    public class ApplyPostponeModel
    {
        public string ID { get; set; } = "";
        public string caseNo { get; set; } = "";
        public string applyMan { get; set; } = "";
        public string applyReason { get; set; } = "";
        public string applyTime { get; set; } = "";
        public string applyTo { get; set; } = "";
        public string hotCaseNo { get; set; } = "";
    }

    public class CaseTimeOutModel
    {
        public string ID { get; set; } = "";
        public string caseNo { get; set; } = "";
        public string eventNo { get; set; } = "";
        public string lookTime { get; set; } = "";
        public string receiveMan { get; set; } = "";
        public string assignInfo { get; set; } = "";
        public string assignTime { get; set; } = "";
    }

    public class HotlineCase
    {
        /// <summary>
        /// ID is the only non-string member among these models and stays 0 when a reader does not
        /// set it.
        /// </summary>
        public int ID { get; set; }
        public string AcceptRemark { get; set; } = "";
        public string Area { get; set; } = "";
        public string AssignLeader { get; set; } = "";
        public string Caliber { get; set; } = "";
        public string CaseNo { get; set; } = "";
        public string DealRemark { get; set; } = "";
        public string HotlineCode { get; set; } = "";
        public string Location { get; set; } = "";
        public string ReparType { get; set; } = "";
        public string ReportTime { get; set; } = "";
        public string ServiceMan { get; set; } = "";
        public string StartTime { get; set; } = "";
        public string EndTime { get; set; } = "";
    }
}

namespace MelsaRio
{
    /// <summary>
    /// An area administrator's signing of cases (GetAreaAdministratorAcceptCaseInfo). No file names the
    /// area administrators or the signing, so the operation answers 501 and the item holds nothing.
    /// </summary>
    public class AreaAdministratorAccept
    {
    }
}
