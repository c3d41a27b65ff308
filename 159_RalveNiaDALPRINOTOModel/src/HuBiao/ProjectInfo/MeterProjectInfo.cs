namespace RalveNia.DAL.PRINOTO_Model.HuBiao.ProjectInfo
{
    /// <summary>
    /// Core project record. Every string starts empty and every number starts at 0, so a freshly
    /// built instance can be saved without null checks.
    /// </summary>
    public class MeterProjectInfo
    {
        public MeterProjectInfo()
        {
            ProjectID = 0;
            CaseNO = "";
            ApplyNO = "";
            AcceptNO = "";
            ProjectName = "";
            ProjectAddr = "";
            ProjectDetail = "";
            // Builder is a string even though its comment calls it an ID.
            Builder = "";
            DispatchUser = "";
            // DispatchUserID 0 means no dispatcher has been set.
            DispatchUserID = 0;
            DispatchTime = "";
            // All time fields, including the warranty periods DesignLastTime and JunGongLastTime,
            // are free strings. Ordering or comparing them depends on the stored format.
            StartTime = "";
            PlanEndTime = "";
            ContractTime = "";
            DesignLastTime = "";
            JunGongLastTime = "";
            // ProjectState is text, and no set of allowed states is enforced here.
            ProjectState = "";
            CreateTime = "";
        }
        /// <summary>
        /// 创建项目时自动生成的项目ID
        /// </summary>
        public int ProjectID { get; set; }

        /// <summary>
        /// 案卷编号
        /// </summary>
        public string CaseNO { get; set; }

        /// <summary>
        /// 申请编号
        /// </summary>
        public string ApplyNO { get; set; }

        /// <summary>
        /// 受理编号
        /// </summary>
        public string AcceptNO { get; set; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string ProjectName { get; set; }
        /// <summary>
        /// 项目地址
        /// </summary>
        public string ProjectAddr { get; set; }

        /// <summary>
        /// 项目详情
        /// </summary>
        public string ProjectDetail { get; set; }

        /// <summary>
        /// 施工单位ID
        /// </summary>
        public string Builder { get; set; }
        /// <summary>
        /// 派工人
        /// </summary>
        public string DispatchUser { get; set; }

        /// <summary>
        /// 派工人ID
        /// </summary>
        public int DispatchUserID { get; set; }
        /// <summary>
        /// 派工日期
        /// </summary>
        public string DispatchTime { get; set; }

        /// <summary>
        /// 项目指定开工时间
        /// </summary>
        public string StartTime { get; set; }
        /// <summary>
        /// 项目计划完成日期
        /// </summary>
        public string PlanEndTime { get; set; }

        /// <summary>
        /// 签订日期
        /// </summary>
        public string ContractTime { get; set; }

        /// <summary>
        /// 保修期限（设计）
        /// </summary>
        public string DesignLastTime { get; set; }
        /// <summary>
        /// 保修期限（竣工）
        /// </summary>
        public string JunGongLastTime { get; set; }
        /// <summary>
        /// 项目状态
        /// </summary>
        public string ProjectState { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime { get; set; }
    }
}
