namespace ValsaTix
{
    /// <summary>
    /// 绿色通道老旧管拆除
    /// 获取老旧管拆除中必要参数实体类
    /// </summary>
    public class OldPipeDeleteModel
    {
        /// <summary>
        /// All ten fields start as empty strings. They are the same fields as GasStateChangeModel,
        /// with CaseNO and ProjectState declared in the opposite order.
        /// </summary>
        public OldPipeDeleteModel()
        {
            ProjectID = "";
            ProjectName = "";
            ProjectAddress = "";
            LaunchMan = "";
            LaunchTime = "";
            TaskName = "";
            TaskCode = "";
            TaskType = "";
            CaseNO = "";
            ProjectState = "";  
        }
        /// <summary>
        /// 工程项目编号
        /// </summary>
        public string ProjectID { get; set; }
        /// <summary>
        /// 工程项目名称
        /// </summary>
        public string ProjectName { get; set; }
        /// <summary>
        /// 工程项目地址
        /// </summary>
        public string ProjectAddress { get; set; }
        /// <summary>
        /// 登记人
        /// </summary>
        public string LaunchMan { get; set; }
        /// <summary>
        /// 登记时间
        /// </summary>
        public string LaunchTime { get; set; }
        /// <summary>
        /// 任务名称
        /// </summary>
        public string TaskName { get; set; }
        /// <summary>
        /// 任务编号
        /// </summary>
        public string TaskCode { get; set; }
        /// <summary>
        /// 任务类型
        /// </summary>
        public string TaskType { get; set; }
        /// <summary>
        /// 录入编号
        /// </summary>
        public string CaseNO { get; set; }  
        /// <summary>
        /// 状态
        /// </summary>
        public string ProjectState { get; set; }  
    }
}
