namespace RalveNia.DAL.PRINOTO_Model.CaseInfo
{
    /// <summary>
    /// 案卷信息结构体
    /// </summary>
    public class CaseInfo
    {
        /// <summary>
        /// Workflow hand-off record. Every field has a non-null default.
        /// </summary>
        public CaseInfo()
        {
            userID = "";
            userTrueName = ""; 
            stepID = 0;
            CaseNO = "";
            flowID = 0; 
            activeID = 0; 
            activeName = ""; 
            // nextActiveID is a string while activeID is an int, so moving from one step to the
            // next needs a conversion.
            nextActiveID = "";
            undertakeman = "";
            opinion = "";
            // direction defaults to 1, unlike the other numeric fields that start at 0. Leaving it
            // unset therefore still gives a direction of 1.
            direction = 1;
            caseName = "";
            applyNO = "";
            // projectID is a string here, while MeterProjectInfo.ProjectID is an int.
            projectID = "";
            // IsOver 0 means the case is still open, and 1 means it has ended.
            IsOver = 0;
        }

        /// <summary>
        /// 项目ID
        /// </summary>
        public string projectID { set; get; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string userID { set; get; }

        /// <summary>
        /// 用户真实姓名
        /// </summary>
        public string userTrueName { set; get; }

        /// <summary>
        /// 步骤ID
        /// </summary>
        public int stepID { set; get; }

        /// <summary>
        /// 案卷编号
        /// </summary>
        public string CaseNO { set; get; }

        /// <summary>
        /// 流程ID
        /// </summary>
        public int flowID { set; get; }
        
        /// <summary>
        /// 活动ID
        /// </summary>
        public int activeID { set; get; }

        /// <summary>
        /// 活动名
        /// </summary>
        public string activeName { set; get; }

        /// <summary>
        /// 下一个活动ID
        /// </summary>
        public string nextActiveID { set; get; }

        /// <summary>
        /// 员工ID
        /// </summary>
        public string undertakeman { set; get; }

        /// <summary>
        /// 批示
        /// </summary>
        public string opinion { set; get; }

        /// <summary>
        /// 传递方向
        /// </summary>
        public int direction { set; get; }

        /// <summary>
        /// 案卷名称
        /// </summary>
        public string caseName { set; get; }

        /// <summary>
        /// 申请编号
        /// </summary>
        public string applyNO { set; get; }

        /// <summary>
        /// 案子是否结束（1：结束；0：未结束）
        /// </summary>
        public int IsOver { set; get; }
    }
}
