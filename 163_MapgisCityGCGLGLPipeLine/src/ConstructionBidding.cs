/*
 * Carries the construction-bidding contract record for one project and bid section. It holds the
 * contract amounts, the construction company, the contract number, the settlement, paid, payable
 * and deduction figures, and who last changed the record and when. Every amount is kept as text,
 * so any arithmetic on these figures needs parsing first.
 */
using DatabaseDAL;

namespace MapgisCity_GCGL_GL_PipeLine
{
    /// <summary>
    /// 施工招投标，
    /// </summary>
    public class ConstructionBidding
    {
        /// <summary>
        /// Every string property starts empty rather than null, and Exist starts at 1, so a new
        /// object already carries that flag value unless a caller overrides it.
        /// </summary>
        public ConstructionBidding()
        {
            ProjectID = "";
            BidSectionID = "";
            TotalMoney = "";
            AdvancedMoney = "";
            QualityCash = "";
            ConstructionCompany = "";
            ContractNO = "";
            AmountOther = "";
            AmountSettleMent = "";
            AmountPaid = "";
            AmountShould = "";
            AmountConsMinus = "";
            AmountOtherRemark = "";
            OperateMan = "";
            OperateTime = "";
            Exist = 1;
        }


        /// <summary>
        /// ProjectID and BidSectionID together tie this record to one section of one project.
        /// </summary>
        public string ProjectID { get; set; }
        public string BidSectionID { get; set; }
        /// <summary>
        ///合同总价
        /// </summary>
        public string TotalMoney { get; set; }
        /// <summary>
        /// 预付金额
        /// </summary>
        public string AdvancedMoney { get; set; }
        /// <summary>
        /// 质保金
        /// </summary>
        public string QualityCash { get; set; }
        /// <summary>
        /// 施工单位
        /// </summary>
        public string ConstructionCompany { get; set; }
        /// <summary>
        /// 合同编号
        /// </summary>
        public string ContractNO { get; set; }
        /// <summary>
        /// 其他
        /// </summary>
        public string AmountOther { get; set; }
        /// <summary>
        /// 结算金额
        /// </summary>
        public string AmountSettleMent { get; set; }
        /// <summary>
        /// 已付金额
        /// </summary>
        public string AmountPaid { get; set; }
        /// <summary>
        /// 应付金额
        /// </summary>
        public string AmountShould { get; set; }
        /// <summary>
        /// 施工扣款
        /// </summary>
        public string AmountConsMinus { get; set; }
        /// <summary>
        /// 其他
        /// </summary>
        public string AmountOtherRemark { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string OperateMan { get; set; }
        /// <summary>
        /// The operation time is free text with no format enforced here, so its layout depends on
        /// whoever fills it.
        /// </summary>
        public string OperateTime { get; set; }
        public int Exist { get; set; }
    }
}
