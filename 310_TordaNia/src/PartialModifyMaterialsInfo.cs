namespace TordaNia
{
    /// <summary>
    /// Material request and confirmation record for a partial relocation. ID is an int work-order
    /// key, while 工单编号 holds the order number as text. Unset strings stay null.
    /// </summary>
    public class PartialModifyMaterialsInfo
    {
        /// <summary>
        /// 工单ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 事件编号
        /// </summary>
        public string 事件编号 { get; set; }
        /// <summary>
        /// 抢修单号
        /// </summary>
        public string 工单编号 { get; set; }
        /// <summary>
        /// 工程名称
        /// </summary>
        public string 工程名称 { get; set; }

        /// <summary>
        /// 申请人
        /// </summary>
        public string 申请人 { get; set; }

        /// <summary>
        /// 申请时间
        /// </summary>
        public string 申请时间 { get; set; }
        /// <summary>
        /// 确认人
        /// </summary>
        public string 确认人 { get; set; }
        /// <summary>
        /// 确认时间
        /// </summary>
        public string 确认时间 { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string 备注 { get; set; }

    }
}
