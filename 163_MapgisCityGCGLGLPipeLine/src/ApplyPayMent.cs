/*
 * Carries one payment application keyed by ProjectID and BidSectionID. The empty constructor
 * leaves both ints at 0 and every string null.
 */
namespace MapgisCity_GCGL_GL_PipeLine
{
    public class ApplyPayMent
    {
        /// <summary>
        /// ID is text, while ProjectID and BidSectionID are ints.
        /// </summary>
        public string ID { set; get; }
        public int ProjectID { set; get; }
        public int BidSectionID { set; get; }
        public string LastApply { set; get; }
        public string ProjectName { set; get; }
        public string ProjectAddr { set; get; }
        public string ApplyUnit { set; get; }
        public string ConstructionMan { set; get; }
        public string ApplyDate { set; get; }
        public string SuperVisor { set; get; }
        /// <summary>
        /// The balance, investment, fee and payment amounts below, including PaymentSumUpper, are
        /// stored as text. Sums or comparisons across them depend on the caller parsing each value.
        /// </summary>
        public string PreBalance { set; get; }
        public string ThisInvesment { set; get; }
        public string AllInvestment { set; get; }
        public string InvestmentProgress { set; get; }
        public string MaterialFee { set; get; }
        public string InstallFee { set; get; }
        public string AllProjectFee { set; get; }
        public string ThisProjectFee { set; get; }
        public string PaymentSumUpper { set; get; }
        public string ApplyType { set; get; }
        public string Remark { set; get; }
        public string Reason { set; get; }
        public string PaymentSum { set; get; }
        public string OperatorID { set; get; }
        public string Operator { set; get; }
        public string OperateTime { set; get; }


        public ApplyPayMent()
        {

        }
    }
}
