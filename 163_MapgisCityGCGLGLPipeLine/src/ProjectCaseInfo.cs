/*
 * Flattens a project and its current workflow case into one object: project identity and geometry,
 * step, activity and flow IDs, user, timing, deposit details, opinion, and bid section fields.
 * Almost every value is a string, including the IDs and IsOver, while Direction is the one int.
 * The constructor sets each string to empty text and Direction to 0, except ConStartTime and
 * ConOverTime, which it leaves null.
 */
using System.Web;
namespace MapgisCity_GCGL_GL_PipeLine
{
    public class ProjectCaseInfo
    {
        public ProjectCaseInfo()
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
            IsOver = "";
            Direction = 0;
            CaseState = "";
            DepoistMen = "";
            DepoistTime = "";
            DepoistOpinion = "";
            Opinion = "";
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
        /// StepID and NextStepID are independent strings, so comparing or ordering steps needs a
        /// parse, and nothing here keeps them in sequence.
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
        /// <summary>
        /// IsOver is a string that starts empty. A reader testing it must handle the empty case
        /// apart from any value a caller sets.
        /// </summary>
        public string IsOver { get; set; }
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
        /// <summary>
        /// BidCount is text starting empty, so parsing it as a number fails on a new object.
        /// </summary>
        public string BidCount { get; set; }
        public string BidCaseNO { get; set; }
        public string TableName { get; set; }
        /// <summary>
        /// ConStartTime and ConOverTime are not assigned in the constructor, so they read null on a
        /// new object while every other string reads empty. Check for null before using them.
        /// </summary>
        public string ConStartTime { get; set; }
        public string ConOverTime { get; set; }
    }
}
