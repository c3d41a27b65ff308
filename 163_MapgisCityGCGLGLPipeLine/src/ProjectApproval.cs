/*
 * Holds the approval record of one project: identity, type and class, budget and fund source, plan
 * dates, approver, state, and three groups of attached documents. The constructor gives every
 * string an empty value so none is null, and sets ProjectID to 0 and Exist to 1. Each document
 * group is three strings kept side by side, a file, its type and its code, and nothing here links
 * their contents.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace MapgisCity_GCGL_GL_PipeLine
{
    public class ProjectApproval
    {
        public ProjectApproval()
        {
            // ProjectID is an int here, so it reads 0 on a new object until a caller assigns a
            // real value.
            ProjectID = 0;
            CaseNO = "";
            ProjectName = "";
            ProjectAddr = "";
            ProjectType = "";
            ProjectNO = "";
            YearPlan = "";
            ProjectGeometry = "";
            ProjectTakeMan = "";
            PlanStartTime = "";
            PlanEndTime = "";
            ApprovalTime ="";
            ApprovalMan = "";
            ApprovalManID = "";
            ProjectState = "";
            // Exist is an int starting at 1, not a string flag, so code that tests it compares
            // numbers.
            Exist = 1;

            Attachments = "";
            AttachmentsType = "";
            AttachmentCode = "";

            ProjectReplay = "";
            ProjectReplayCode = "";
            ProjectReplayType = "";
            ProjectContent = "";

            OtherApprovalCode = "";
            OtherApprovalFile = "";
            OtherApprovalType = "";
            ProjectClass = "";
            ProjectBudget = "";
            FundSource = "";
            FundDetail = "";
        }
        public int ProjectID { get; set; }
        public string CaseNO { get; set; }
        public string ProjectName { get; set; }
        public string ProjectAddr { get; set; }
        public string ProjectType { get; set; }
        public string ProjectClass { get; set; }
        public string FundSource { get; set; }
        /// <summary>
        /// ProjectBudget is text, so budget arithmetic needs the caller to parse it, and it starts
        /// empty rather than "0".
        /// </summary>
        public string ProjectBudget { get; set; }
        public string FundDetail { get; set; }
        public string ProjectNO { get; set; }
        public string YearPlan { get; set; }
        /// <summary>
        /// ProjectGeometry is plain text; no format is checked here.
        /// </summary>
        public string ProjectGeometry { get; set; }
        public string ProjectTakeMan { get; set; }
        public string PlanStartTime { get; set; }
        public string PlanEndTime { get; set; }
        public string ApprovalTime { get; set; }
        public string ProjectState { get; set; }
        public string ApprovalMan { get; set; }
        public string ApprovalManID { get; set; }
        public string Attachments { get; set; }
        public string AttachmentsType { get; set; }
        public string AttachmentCode { get; set; }

        /// <summary>
        /// ProjectReplayCode, ProjectReplay and ProjectReplayType form one document group, as the
        /// OtherApproval trio below and the Attachments trio above do.
        /// </summary>
        public string ProjectReplayCode { get; set; }
        public string ProjectReplay { get; set; }
        public string ProjectReplayType { get; set; }
        public string ProjectContent { get; set; }
        public string OtherApprovalType { get; set; }
        public string OtherApprovalFile { get; set; }
        public string OtherApprovalCode { get; set; }
        public int Exist { get; set; }

    }
}
