/*
 * Describes one history entry of a case in a flow. Numeric ids for the activity, flow,
 * undertakers, handover target, previous step and state sit beside their display names. Times are
 * kept as strings, and only delayTime is fractional.
 */
namespace RalveNia.DAL.Model
{
    public class CaseHistoryInfo
    {
        public string acceptTime { get; set; }
        public int activeId { get; set; }
        public string activeName { get; set; }
        public string caseNum { get; set; }
        public string caseName { get; set; }
        public string caseState { get; set; }
        public double delayTime { get; set; }
        public string doneTime { get; set; }
        public int flowId { get; set; }
        public string elapsedTime { get; set; }
        public int handOverTo { get; set; }
        public int mainUnderTakeManId { get; set; }
        public string mainUnderTakeMan { get; set; }
        public int preStep { get; set; }
        public int underTakeManId { get; set; }
        public string underTakeMan { get; set; }
        public string underTakeManOpinion { get; set; }
        public string spendTime { get; set; }
        public int state { get; set; }
        /// <summary>
        /// Typed as object, so it can hold any payload; callers must cast it before use.
        /// </summary>
        public object baseInfo { get; set; }
    }
}
