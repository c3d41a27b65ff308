/*
 * Holds one progress report row for a project and bid: the person in charge, start and planned
 * end, progress and WhyNotOver, several status fields, document times, cash back, investment and
 * operator. The constructor sets every property, including EXIST, to empty text, so no field is
 * null on a new object.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace MapgisCity_GCGL_GL_PipeLine
{
    public class WorkReport
    {
        public WorkReport()
        {
            ID = "";
            ProjectID = "";
            BidID = "";
            NameCode = "";
            ChargeMan = "";
            StartTime = "";
            PlanEndTime = "";
            ProjectProgress = "";
            WhyNotOver = "";
            SecurityAssessment = "";
            WaterWash = "";
            Settlement = "";
            PipeHands = "";
            DocsInTime = "";
            DocsHandsTime = "";
            CashBack = "";
            Investment = "";
            OperateTime = "";
            OperateMan = "";
            OperateManID = "";
            // EXIST starts as empty text here rather than "1", so a new report has no flag value
            // for it until a caller assigns one.
            EXIST = "";
        }
        public string ID { get; set; }
        public string ProjectID { get; set; }
        public string BidID { get; set; }
        public string NameCode { get; set; }
        public string ChargeMan { get; set; }
        public string StartTime { get; set; }
        public string PlanEndTime { get; set; }
        public string ProjectProgress { get; set; }
        public string WhyNotOver { get; set; }
        public string SecurityAssessment { get; set; }
        /// <summary>
        /// WaterWash, Settlement and PipeHands are free text; no values are checked here.
        /// </summary>
        public string WaterWash { get; set; }
        public string Settlement { get; set; }
        public string PipeHands { get; set; }
        public string DocsInTime { get; set; }
        public string DocsHandsTime { get; set; }
        /// <summary>
        /// CashBack and Investment are strings starting empty, so numeric use needs a parse that
        /// fails until a value is set.
        /// </summary>
        public string CashBack { get; set; }
        public string Investment { get; set; }
        public string OperateTime { get; set; }
        public string OperateMan { get; set; }
        public string OperateManID { get; set; }
        public string EXIST { get; set; }
    }
}
