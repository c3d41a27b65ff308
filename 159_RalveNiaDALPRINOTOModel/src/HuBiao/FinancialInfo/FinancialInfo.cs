namespace RalveNia.DAL.PRINOTO_Model.HuBiao.FinancialInfo
{
    /// <summary>
    /// Only the properties are declared here, and no initial values are set. Every string starts
    /// null and IsOver starts at 0.
    /// </summary>
    public class FinancialInfo
    {
        /// <summary>
        /// The empty constructor assigns nothing.
        /// </summary>
        public FinancialInfo() { }
        /// <summary>
        /// 项目编号
        /// </summary>
        public string ProjectID { get; set; }
        /// <summary>
        /// 案卷编号
        /// </summary>
        public string CaseNO { get; set; }
        /// <summary>
        /// 报装受理号
        /// </summary>
        public string ApplyNO { get; set; }
        /// <summary>
        /// 客户编号
        /// </summary>
        public string AcceptNO { get; set; }
        /// <summary>
        /// 案件名称
        /// </summary>
        public string ProjectName { get; set; }
        /// <summary>
        /// 案卷状态
        /// </summary>
        public string ProjectState { get; set; }
        /// <summary>
        /// 节点ID
        /// </summary>
        public string StepID { get; set; }
        /// <summary>
        ///  计划流名称
        /// </summary>
        public string CaseName { get; set; }
        /// <summary>
        /// 活动名称
        /// </summary>
        public string FlowName { get; set; }
        /// <summary>
        /// 环节名称
        /// </summary>
        public string ActiveName { get; set; }
        /// <summary>
        /// 审核意见
        /// </summary>
        public string Opinion { get; set; }
        /// <summary>
        /// 接受时间
        /// </summary>
        public string AcceptTime { get; set; }
        /// <summary>
        /// 完成时间
        /// </summary>
        public string FinishTime { get; set; }
        /// <summary>
        /// 工程用户ID
        /// </summary>
        public string UserID { get; set; }
        /// <summary>
        /// 须收金额
        /// </summary>
        public string FinancialMoney { get; set; }

        /// <summary>
        /// IsOver is an int with no summary, and it defaults to 0.
        /// </summary>
        public int IsOver { get; set; }

        /// <summary>
        /// 工程造价
        /// </summary>
        public string constructionFee { get; set; }
        /// <summary>
        /// 水表费用
        /// </summary>
        public string meterFee { get; set; }
        /// <summary>
        /// 材料费用
        /// </summary>
        public string materialFee { get; set; }
        /// <summary>
        /// 管理费用
        /// </summary>
        public string manageFee { get; set; }
        /// <summary>
        /// 水损费用
        /// </summary>
        public string waterLossFee { get; set; }
        /// <summary>
        /// 实交金额
        /// </summary>
        public string actualPaidFee { get; set; }
        /// <summary>
        /// 其他损失费
        /// </summary>
        public string otherLoss { get; set; }
    }
}
