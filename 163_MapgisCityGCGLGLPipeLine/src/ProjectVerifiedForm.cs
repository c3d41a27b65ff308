/*
 * Holds a project together with its current workflow case: identity, geometry, type and state,
 * step and next-step IDs, activity and flow, user, accept and finish times, deposit details,
 * opinion, and bid section fields. Only Direction is an int; every other property is a string. The
 * constructor sets each string to empty text and Direction to 0, so a new object has no null
 * properties.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace MapgisCity_GCGL_GL_PipeLine
{
    public class ProjectVerifiedForm
    {
        public ProjectVerifiedForm()
        {
            ProjectID = "";
            CaseNO = "";
            ProjectName = "";
            ProjectAddr = "";
            ProjectType = "";
            ProjectNO = "";
            ProjectGeometry = "";
            ProjectState = "";
            StepID = "";
            NextStepID = "";
            CaseName = "";
            ActiveName = "";
            ActiveID = "";
            FlowName = "";
            FlowID = "";
            AcceptTime = "";
            FinishTime = "";
            UserID = "";
            UserName = "";
            // IsOver starts as empty text rather than a number. A reader testing it must handle
            // the empty case apart from any set value.
            IsOver = "";
            Direction = 0;
            CaseState = "";
            DepoistMen = "";
            DepoistTime = "";
            DepoistOpinion = "";
            Opinion = "";
            // The bid section fields are strings starting empty. BidCount holds no number until
            // one is assigned, so parsing it fails on a new object.
            BidSectionID = "";
            BidSectionName = "";
            BidCaseNO = "";
            BidCount = "";
            TableName = "";          
        }
        public string ProjectID { get; set; }
        public string CaseNO { get; set; }
        public string ProjectName { get; set; }
        public string ProjectAddr { get; set; }
        public string ProjectNO { get; set; }
        public string ProjectGeometry { get; set; }
        public string ProjectType { get; set; }
        public string ProjectState { get; set; }
        /// <summary>
        /// StepID and NextStepID are independent strings; nothing here keeps them in sequence or
        /// checks that they differ.
        /// </summary>
        public string StepID { get; set; }
        public string NextStepID { get; set; }
        public string CaseName { get; set; }
        public string FlowName { get; set; }
        public string FlowID { get; set; }
        public string ActiveName { get; set; }
        public string ActiveID { get; set; }
        public string Opinion { get; set; }
        public string AcceptTime { get; set; }
        public string FinishTime { get; set; }
        public string UserName { get; set; }
        public string UserID { get; set; }
        public string IsOver { get; set; }
        /// <summary>
        /// Direction is the one int in this class and reads 0 on a new object until a caller sets
        /// it.
        /// </summary>
        public int Direction { get; set; }
        public string CaseState { get; set; }
        public string DepoistMen { get; set; }
        /// <summary>
        /// 接件意见
        /// </summary>
        public string DepoistOpinion { get; set; }
        public string DepoistTime { get; set; }
        public string BidSectionID { get; set; }
        public string BidSectionName { get; set; }
        public string BidCount { get; set; }
        public string BidCaseNO { get; set; }
        public string TableName { get; set; }

    }
}
