/*
 * Records one payout for a project: type, amount, an over-spend marker, reason, receiving
 * department, date and operator. The constructor sets every property to empty text except Money,
 * which starts as "0" so that an unset amount still reads as zero.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace MapgisCity_GCGL_GL_PipeLine
{
    public class PayoutFeeInfo
    {
        public PayoutFeeInfo()
        {
            ID = "";
            ProjectID = "";
            PayoutType = "";
            Money = "0";
            // IsOverSpend is free text starting empty, and no value for it is checked here.
            IsOverSpend = "";
            Reason = "";
            ReceiveDepartment = "";
            PayoutDate = "";
            Operator = "";
        }
        public string ID { get; set; }
        public string ProjectID { get; set; }
        public string PayoutType { get; set; }
        public string Money { get; set; }
        public string IsOverSpend { get; set; }
        public string Reason { get; set; }
        public string ReceiveDepartment { get; set; }
        public string PayoutDate { get; set; }
        public string Operator { get; set; }
    }
}
