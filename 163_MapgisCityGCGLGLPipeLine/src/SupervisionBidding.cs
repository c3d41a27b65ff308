/*
 * Stores contract and payment amounts for one project bid section: total, advance, quality cash,
 * bidder, contract number, and other, settlement, paid and due amounts. Every amount is a string
 * starting empty, so parsing any of them fails on a new object. Exist is an int starting at 1.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace MapgisCity_GCGL_GL_PipeLine
{
    public class SupervisionBidding
    {
        public SupervisionBidding()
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
            AmountOtherRemark = "";
            OperateMan = "";
            OperateTime = "";
            Exist = 1;
        }
        public string ProjectID { get; set; }
        public string BidSectionID { get; set; }
        public string TotalMoney { get; set; }
        public string AdvancedMoney { get; set; }
        public string QualityCash { get; set; }
        public string BidderCompany { get; set; }
        public string ContractNO { get; set; }
        public string AmountOther { get; set; }
        /// <summary>
        /// AmountSettleMent, AmountPaid and AmountShould are kept separately. Nothing here derives
        /// the due amount from the others, so a caller that changes one has to keep them in step
        /// itself.
        /// </summary>
        public string AmountSettleMent { get; set; }
        public string AmountPaid { get; set; }
        public string AmountShould { get; set; }
        public string AmountOtherRemark { get; set; }
        public string OperateMan { get; set; }
        public string OperateTime { get; set; }
        public int Exist { get; set; }
    }
}
