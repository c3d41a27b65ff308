/*
 * Holds the material-bidding contract for a project's bid section. It holds the contract total,
 * advance, warranty deposit, winning bidder, contract number, settlement, paid and payable
 * amounts, another amount with its remark, and the last operator and time. It mirrors
 * ConstructionBidding, but has no construction deduction and names the bidder instead of a
 * construction company.
 */
using DatabaseDAL;

namespace MapgisCity_GCGL_GL_PipeLine
{
    /// <summary>
    /// 材料招投标
    /// </summary>
    public class MaterialBidding
    {
        /// <summary>
        /// String fields start empty and Exist starts at 1; amounts stay text, so a blank string,
        /// not zero, marks an amount that was never set.
        /// </summary>
        public MaterialBidding()
        {
            ProjectID = "";
            BidSectionID = "";
            TotalMoney = "";
            AdvancedMoney = "";
            QualityCash = "";
            BidderCompany = "";
            ContractNO = "";
            AmountOther = "";
            AmountSettleMent = "";
            AmountPaid = "";
            AmountShould = "";
            OperateMan = "";
            OperateTime = "";
            AmountOtherRemark = "";
            Exist = 1;
        }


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
        /// 中标单位
        /// </summary>
        public string BidderCompany { get; set; }
        /// <summary>
        /// 合同编号
        /// </summary>
        public string ContractNO { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string OperateMan { get; set; }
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
        /// 其他描述
        /// </summary>
        public string AmountOtherRemark { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public string OperateTime { get; set; }
        /// <summary>
        /// Exist is the only member that isn't a string: an int whose constructor default is 1.
        /// </summary>
        public int Exist { get; set; }
    }
}
