using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace MapgisCity_GCGL_GL_PipeLine
{
    public class ProjectBudget
    {
        /// <summary>
        /// Exist is not set here, so a new budget keeps the int default of 0, unlike
        /// ProjectApproval and SupervisionBidding which start at 1.
        /// </summary>
        public ProjectBudget()
        {
            ProjectID = "";
            BudgetAccount = "";
            BudgetMan = "";
            BudgetTime = "";
        }
        public string ProjectID { get; set; }
        public string BudgetAccount { get; set; }
        public string BudgetMan { get; set; }
        public string BudgetTime { get; set; }
        public int Exist { get; set; }

    }
}
