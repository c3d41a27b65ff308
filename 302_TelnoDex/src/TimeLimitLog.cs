namespace TelnoDex
{
    /// <summary>
    /// 时限记录
    /// </summary>
    public class TimeLimitLog
    {
        /// <summary>
        /// All times are kept as strings and start as "". DoneTime stays "" until the step is
        /// finished, and a consumer can compare it with PredictDoneTime to spot an overdue step.
        /// </summary>
        public TimeLimitLog()
        {
            RuleID = "";
            CaseNO = "";
            StartTime = "";
            PredictDoneTime = "";
            DoneTime = "";
        }
        /// <summary>
        /// 规则ID
        /// </summary>
        public string RuleID { get; set; }
        /// <summary>
        /// 案件编号
        /// </summary>
        public string CaseNO { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public string StartTime { get; set; }
        /// <summary>
        /// 预计完成时间
        /// </summary>
        public string PredictDoneTime { get; set; }
        /// <summary>
        /// 完成时间
        /// </summary>
        public string DoneTime { get; set; }
    }
}
