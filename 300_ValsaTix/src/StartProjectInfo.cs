namespace ValsaTix
{
    /// <summary>
    /// 管线维护
    /// </summary>
    public class StartProjectInfo
    {
        /// <summary>
        /// Every field up to PlanFinishTime starts as an empty string; the fields after it start
        /// null.
        /// </summary>
        public StartProjectInfo() {
            ProjectID="";
            ProjectNO="";
            CaseNO="";
            EasCode="";
            ProjectName="";
            ProjectPlace="";
            ProjectState="";
            ProjectType="";
            ProjectGeometry="";
            StepID="";
            NextStepID="";
            ActiveName="";
            ActiveID="";
            FlowName="";
            FlowID="";
            AcceptTime="";
            FinishTime="";
            UserID="";
            UserName="";
            IsOver="";
            // Direction and IsOver are strings here, unlike the int fields in StartCaseInfo.
            Direction="";
            Opinion="";
            UseGasType="";
            WorkCount="";
            ApprovalMan="";
            ApprovalTime="";
            PlanFinishTime="";
        }
        /// <summary>
        /// 维护项目ID
        /// </summary>
        public string ProjectID { get; set; }
        /// <summary>
        /// 对应维护任务表ID
        /// </summary>
        public string ProjectNO { get; set; }
        /// <summary>
        /// 对应流程扭转案件CaseID
        /// </summary>
        public string CaseNO { get; set; }
        /// <summary>
        /// 对应资源图层OBJECTID
        /// </summary>
        public string EasCode { get; set; }
        /// <summary>
        /// 维护项目名称
        /// </summary>
        public string ProjectName { get; set; }
        /// <summary>
        /// 维护项目地点
        /// </summary>
        public string ProjectPlace { get; set; }
        /// <summary>
        /// 维护项目状态，1：开启，2：关闭
        /// </summary>
        public string ProjectState { get; set; }
        /// <summary>
        /// 维护项目类别，管线维护、管网改动等
        /// </summary>
        public string ProjectType { get; set; }
        /// <summary>
        /// 任务轨迹空间信息
        /// </summary>
        public string ProjectGeometry { get; set; }
        /// <summary>
        /// 当前流程环节NODEIDID
        /// </summary>
        public string StepID { get; set; }
        /// <summary>
        /// 下一个步骤ID
        /// </summary>
        public string NextStepID { get; set; }
        /// <summary>
        /// 当前环节名称
        /// </summary>
        public string ActiveName { get; set; }
        /// <summary>
        /// 当前环节ID
        /// </summary>
        public string ActiveID { get; set; }
        /// <summary>
        /// 当前步骤所在的流程名称
        /// </summary>
        public string FlowName { get; set; }
        /// <summary>
        /// 当前步骤所在的流程ID
        /// </summary>
        public string FlowID { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public string AcceptTime { get; set; }
        /// <summary>
        /// 流程结束时间
        /// </summary>
        public string FinishTime { get; set; }
        /// <summary>
        /// 后续经办人ID
        /// </summary>
        public string UserID { get; set; }
        /// <summary>
        /// 后续经办人名称
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 是否结束
        /// </summary>
        public string IsOver { get; set; }
        /// <summary>
        /// 操作类型，上报？下报？
        /// </summary>
        public string Direction { get; set; }
        /// <summary>
        /// 审核意见
        /// </summary>
        public string Opinion { get; set; }
        /// <summary>
        /// 用气类型
        /// </summary>
        public string UseGasType { get; set; }
        /// <summary>
        /// 住户数
        /// </summary>
        public string WorkCount { get; set; }
        /// <summary>
        /// 审批经办人
        /// </summary>
        public string ApprovalMan { get; set; }
        /// <summary>
        /// 审批时间
        /// </summary>
        public string ApprovalTime { get; set; }
        /// <summary>
        /// 计划完成时间
        /// </summary>
        public string PlanFinishTime { get; set; }

        /// <summary>
        /// 原计划恢复施工时间
        /// </summary>
        public string OldPlanRestartTime { get; set; }

        /// <summary>
        /// 停气通知单关联的CASE_NO
        /// </summary>
        public string Stop_CaseNO { get; set; }

        /// <summary>
        /// 流程状态
        /// </summary>
        public string FlowStatus { get; set; }

        /// <summary>
        /// 是否已备案
        /// </summary>
        public string IsRegistered { get; set; }
        /// <summary>
        /// 备案文件
        /// </summary>
        public string RegisterFile { get; set; }
        /// <summary>
        /// 是否有质量问题
        /// </summary>
        public string IsQualified { get; set; }
        /// <summary>
        /// 质量问题反馈文件
        /// </summary>
        public string QualifiedFile { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Mark { get; set; }
        /// <summary>
        /// 生产人
        /// </summary>
        public string OperateMan { get; set; }
        /// <summary>
        /// An int, so it defaults to 0 when unset, while the other fields in this class are
        /// strings.
        /// </summary>
        public int OperateManID { get; set; }
        /// <summary>
        /// 生产时间
        /// </summary>
        public string OperateTime { get; set; }
    }
}
