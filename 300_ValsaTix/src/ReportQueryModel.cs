/*
 * Carries the filter values for one report query as string properties, plus one int holding the
 * last review result. The constructor sets eight strings to empty, so those eight read as ""
 * rather than null unless a caller assigns null. TaskCode, IsDirectorApproved, the contact and
 * confirm fields, VISA_TYPE, POSITION_DESC and ProjectState start as null, and IS_VISA starts as
 * 0.
 */
namespace ValsaTix
{
    public class ReportQueryModel
    {
        public ReportQueryModel() 
        { 
            ProjectID=""; 
            LaunchMan=""; 
            LaunchTime="";
            ActiveName="";
            DoingMan="";
            EndFinishTime = ""; 
            CaseNO = "" ; 
            QueryType="" ;
        }
        public string ProjectID { get; set; }
        public string LaunchMan { get; set; }
        public string LaunchTime { get; set; }
        public string ActiveName { get; set; }
        public string DoingMan { get; set; }
        public string EndFinishTime { get; set; }
        /// <summary>
        /// Not set in the constructor, so unlike the filters around it this reads null, not empty,
        /// until assigned.
        /// </summary>
        public string TaskCode { get; set; }
        public string CaseNO { get; set; }
        public string QueryType { get; set; }
        /// <summary>
        /// 维护任务的负责人审批状态
        /// </summary>
        public string IsDirectorApproved { get; set; }

        /// <summary>
        /// 开工通知单默认的编号
        /// </summary>
        public string ConfirmCaseNO { get; set; }

        /// <summary>
        /// 联络的环节名称
        /// </summary>
        public string ContactActiveName { get; set; }

        /// <summary>
        /// 通知的环节名称
        /// </summary>
        public string ConfirmActiveName { get; set; }

        /// <summary>
        /// 报批审核上次的审核结果
        /// </summary>
        public int IS_VISA { get; set; }

        /// <summary>
        /// 报批中的审核类型
        /// </summary>
        public string VISA_TYPE { get; set; }

        /// <summary>
        /// 报批中的审核意见
        /// </summary>
        public string POSITION_DESC { get; set; }

        /// <summary>
        /// 通知单中的审核属性
        /// </summary>
        public string Confirm_VISA_TYPE { get; set; }

        /// <summary>
        /// 通知单中的审核意见
        /// </summary>
        public string Confirm_POSITION_DESC { get; set; }

        /// <summary>
        /// 项目状态
        /// </summary>
        public string ProjectState { get; set; }
    }
}
