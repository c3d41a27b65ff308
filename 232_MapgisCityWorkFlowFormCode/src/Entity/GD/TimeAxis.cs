namespace MapgisCity_WorkFlowForm.Code.Entity.GD
{
    /// <summary>
    /// One step in a case's timeline.
    /// </summary>
    public class TimeAxis
    {
        /// <summary>
        /// 环节名称
        /// </summary>
        public string ActiveName { get; set; }
        /// <summary>
        /// 承办人姓名
        /// </summary>
        public string TransactionMan { get; set; }
        /// <summary>
        /// 办结信息
        /// </summary>
        public string OptionMsg { get; set; }
        /// <summary>
        /// 办结时间
        /// </summary>
        public string TransactTime { get; set; }
        /// <summary>
        /// 承办人ID 
        /// </summary>
        public string TransactionManId { get; set; }
    }
}
