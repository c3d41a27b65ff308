namespace ValsaTix
{
    /// <summary>
    /// 当前项目办件信息类
    /// </summary>
    public class ProjectCaseInfo
    {
        /// <summary>
        /// Only the properties listed here start empty; the others, such as VISA_TYPE, the fee
        /// fields and the agreement fields, stay null until set.
        /// </summary>
        public ProjectCaseInfo()
        {
            this.ProjectID = "";
            this.ProjectNO = "";
            this.CaseNO = "";
            this.EasCode = "";
            this.ProjectName = "";
            this.ProjectPlace = "";
            this.ProjectState = "";
            this.ProjectType = "";
            this.ProjectGeometry = "";
            this.StepID = "";
            this.NextStepID = "";
            this.ActiveName = "";
            this.ActiveID = "";
            this.FlowName = "";
            this.FlowID = "";
            this.AcceptTime = "";
            this.FinishTime = "";
            this.UserID = "";
            this.UserName = "";
            this.IsOver = "";
            this.Direction = "";
            this.Opinion = "";
            this.UseGasType = "";
            this.WorkCount = "";
            this.ApprovalMan = "";
            this.ApprovalTime = "";
            this.PlanFinishTime = "";
            this.GeoID = "";
            this.REPORTERNAME = "";
            this.SGY = "";
            this.JL = "";
            this.ISFOCUS = "";
            this.launchTime = "";
        }
        /// <summary>
        /// Set to empty by the constructor.
        /// </summary>
        public string launchTime { get; set; }
        public string ISFOCUS { get; set; }
        public string SGY { get; set; }
        public string JL { get; set; }
        /// <summary>
        /// 唯一标识
        /// </summary>
        public string ProjectID { get; set; }
        /// <summary>
        /// 报建手续办理单类型
        /// </summary>
        public string ProjectNO { get; set; }
        /// <summary>
        /// 案卷编号
        /// </summary>
        public string CaseNO { get; set; }
        /// <summary>
        /// EAS编号
        /// </summary>
        public string EasCode { get; set; }
        /// <summary>
        /// 工程名称
        /// </summary>
        public string ProjectName { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string ProjectPlace { get; set; }
        /// <summary>
        /// 工程状态
        /// </summary>
        public string ProjectState { get; set; }
        /// <summary>
        /// 工程类型
        /// </summary>
        public string ProjectType { get; set; }
        /// <summary>
        /// 几何字段
        /// </summary>
        public string ProjectGeometry { get; set; }
        /// <summary>
        /// 当前步骤ID
        /// </summary>
        public string StepID { get; set; }
        /// <summary>
        /// 下一流程步骤ID
        /// </summary>
        public string NextStepID { get; set; }
        /// <summary>
        /// 当前工作项名称
        /// </summary>
        public string ActiveName { get; set; }
        /// <summary>
        /// 当前工作项ID
        /// </summary>
        public string ActiveID { get; set; }
        /// <summary>
        /// 当前流程名称
        /// </summary>
        public string FlowName { get; set; }
        /// <summary>
        /// 当前流程ID
        /// </summary>
        public string FlowID { get; set; }
        /// <summary>
        /// 办理时间
        /// </summary>
        public string AcceptTime { get; set; }
        /// <summary>
        /// 流程完成时间
        /// </summary>
        public string FinishTime { get; set; }
        /// <summary>
        /// 办理条线ID
        /// </summary>
        public string UserID { get; set; }
        /// <summary>
        /// 办理条线名称
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 是否已办结
        /// </summary>
        public string IsOver { get; set; }
        /// <summary>
        /// 办理条线值 0-100
        /// </summary>
        public string Direction { get; set; }
        /// <summary>
        /// 表单类型，0电子申请表、1报建手续办理单
        /// </summary>
        public string VISA_TYPE { get; set; }
        /// <summary>
        /// 审核意见
        /// </summary>
        public string Opinion { get; set; }
        /// <summary>
        /// 供气方式
        /// </summary>
        public string UseGasType { get; set; }

        /// <summary>
        /// 供气方向
        /// </summary>
        public string POSITION_DESC { get; set; }
        /// <summary>
        /// 建筑面积
        /// </summary>
        public string WorkCount { get; set; }
        /// <summary>
        /// 审批人
        /// </summary>
        public string ApprovalMan { get; set; }
        /// <summary>
        /// 审批时间
        /// </summary>
        public string ApprovalTime { get; set; }
        /// <summary>
        /// 计划施工完成时间
        /// </summary>
        public string PlanFinishTime { get; set; }
        /// <summary>
        /// 前一流程工作项办理条线
        /// </summary>
        public string PreUserName { get; set; }
        /// <summary>
        /// 几何ID
        /// </summary>
        public string GeoID { get; set; }
        /// <summary>
        /// 上报人
        /// </summary>
        public string REPORTERNAME { get; set; }



        /// <summary>
        /// Not set in the constructor, so it stays null until assigned.
        /// </summary>
        public string focusID { get; set; }

        /// <summary>
        /// 客户经理ID
        /// </summary>
        /// <returns></returns>
        public string leaderID { get; set; }

        /// <summary>
        /// 监理收费
        /// </summary>
        /// <returns></returns>
        public string jlFee { get; set; }

        /// <summary>
        /// 踏勘收费
        /// </summary>
        /// <returns></returns>
        public string tsFee { get; set; }

        /// <summary>
        /// 协商收费
        /// </summary>
        /// <returns></returns>
        public string xsFee { get; set; }

        /// <summary>
        /// 清分费收费
        /// </summary>
        /// <returns></returns>
        public string qffFee { get; set; }

        /// <summary>
        /// 审批备注
        /// </summary>
        /// <returns></returns>
        public string supremark { get; set; }
        /// <summary>
        /// These approval and agreement properties are not set in the constructor and default to
        /// null.
        /// </summary>
        public string ApprovalManID { get; set; }
        public string isApprovalMan { get; set; }
        public string deptName { get; set; }
        public string START_CaseNO { get; set; }

        public string SUPER_AGREE { get; set; }
        public string CONTENT { get; set; }
        public string BUILD_AGREE { get; set; }
        public string ALL_AGREE { get; set; }
        public string ConstructMan { get; set; }
        public string SuperMan { get; set; }
        public string BuildMan { get; set; }
        public string ConstructCompany { get; set; }
        public string SuperviseCompany { get; set; }

        /// <summary>
        /// 用于天燃气改造返回的竣工申请案卷号
        /// </summary>
        public string AcceptCaseNO { get; set; }

        /// <summary>
        /// Not set in the constructor, so these stay null until assigned.
        /// </summary>
        public string ROUTEDESCRIPTION { get; set; }
        public string LAUNCHMAN { get; set; }

        public string COMPREHENSIVETIME { get; set; }
    }
}
