/*
 * Records one income entry for a project: type, amount, paying department, date, operator and
 * remark. The constructor sets every field to empty text except Money, which starts as "0" so that
 * an unset amount still parses as a number.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace MapgisCity_GCGL_GL_PipeLine
{
    public class IncomeFeeInfo
    {
        public IncomeFeeInfo()
        {
            ID = "";
            ProjectID = "";
            IncomeType = "";
            Money = "0";
            PayoutDepartment = "";
            IncomeDate = "";
            Operator = "";
            Remark = "";
        }
        public string ID { get; set; }
        public string ProjectID { get; set; }
        public string IncomeType { get; set; }
        public string Money { get; set; }
        public string PayoutDepartment { get; set; }
        public string IncomeDate { get; set; }
        public string Operator { get; set; }
        public string Remark { get; set; }
    }
}
