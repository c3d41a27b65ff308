namespace ValsaTix
{
    /// <summary>
    /// 绿色通道状态变更
    /// 用于每一个环节必要信息实体类
    /// </summary>
    public class GasStateChangeModel
    {
        /// <summary>
        /// All ten fields start as empty strings. The times are kept as text.
        /// </summary>
        public GasStateChangeModel()
        {
            // The fields match OldPipeDeleteModel, so values can be copied field by field.
            ProjectID = "";
            ProjectName = "";
            ProjectAddress = "";
            LaunchMan = "";         
            LaunchTime = "";            
            TaskName = "";            
            TaskCode = "";            
            TaskType = "";               
            ProjectState = "";           
            CaseNO = "";  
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
        /// 工程状态
        /// </summary>
        public string ProjectState { get; set; }

        /// <summary>
        /// 录入编号
        /// </summary>
        public string CaseNO { get; set; }
    }
}
