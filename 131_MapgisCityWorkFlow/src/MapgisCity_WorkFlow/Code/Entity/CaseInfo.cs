/*
 * Mutable data holder for one case's place in a flow, pairing user, step, flow and activity
 * identifiers with the next activity, undertaker, option text, direction and case name.
 */
namespace MapgisCity_WorkFlow.Code.Entity
{
    public class CaseInfo
    {
        /// <summary>
        /// Starts every string as empty rather than null and direction at 1, so a new instance can
        /// be read or concatenated without null checks; the int ids stay 0.
        /// </summary>
        public CaseInfo()
        {
            this.userID = "";
            this.userTrueName = "";
            this.stepID = 0;
            this.caseNo = "";
            this.flowID = 0;
            this.activeID = 0;
            this.activeName = "";
            this.nextActiveID = "";
            this.undertakeman = "";
            this.option = "";
            this.direction = 1;
            this.caseName = "";
        }

        public string userID { get; set; }

        public string userTrueName { get; set; }

        public int stepID { get; set; }
        public string caseNo { get; set; }
        public int flowID { get; set; }
        public int activeID { get; set; }
        public string activeName { get; set; }
        public string nextActiveID { get; set; }
        public string undertakeman { get; set; }
        public string option { get; set; }
        public int direction { get; set; }
        public string caseName { get; set; }
    }
}
