namespace PelraRel
{
    /// <summary>
    /// 工程管理-管道工程-勘察设计费登记-UC-勘察设计费统计(根据年份查询)-P-勘察设计费统计明细
    /// </summary>
    public class SurveyDesignModel
    {
        /// <summary>
        /// Project and drawing numbers that identify the row.
        /// </summary>
        public string 工程编号;
        public string 设计图编号;
        /// <summary>
        /// 建设工程名称
        /// </summary>
        public string 建设工程名称;
        /// <summary>
        /// 建设单位
        /// </summary>
        public string 建设单位;
        /// <summary>
        /// Designer and design time.
        /// </summary>
        public string 设计人;
        public string 设计时间;
        /// <summary>
        /// 工程预算造价
        /// </summary>
        public string 工程预算造价;
        /// <summary>
        /// 勘察设计费用
        /// </summary>
        public string 勘察设计费;
        /// <summary>
        /// Deposit, fire-protection prepayment and settlement amounts, all held as text.
        /// </summary>
        public string 用水押金;
        public string 消防预付款;
        public string 工程结算;

        public string 备注;
    }
}
