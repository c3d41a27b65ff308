namespace ValsaTix
{
    /// <summary>
    /// 改建修建查询类
    /// </summary>
    public class DesignChangeFixQueryModel
    {
        /// <summary>
        /// All ten fields start as empty strings. The times are strings too, so nothing parses or
        /// checks dates here.
        /// </summary>
        public DesignChangeFixQueryModel()
        {
            ProjectID = "";                  
            LaunchMan = "";
            LaunchTime = "";            
            TaskState = "";            
            ActiveName = "";            
            DoingMan = "";            
            // Because the time is text, comparing two values orders them as characters, not as
            // dates.
            EndFinishTime = "";                  
            CaseNO = "";            
            QueryType = "";            
            TaskType = "";        
        }
        /// <summary>
        /// 工程项目编号
        /// </summary>
        public string ProjectID { get; set; }
        /// <summary>
        /// 登记人
        /// </summary>
        public string LaunchMan { get; set; }
        /// <summary>
        /// 登记时间
        /// </summary>
        public string LaunchTime { get; set; }
        /// <summary>
        /// 任务状态
        /// </summary>
        public string TaskState { get; set; }
        /// <summary>
        /// 环节
        /// </summary>
        public string ActiveName { get; set; }
        /// <summary>
        /// 办理人
        /// </summary>
        public string DoingMan { get; set; }
        /// <summary>
        /// 结束完成时间
        /// </summary>
        public string EndFinishTime { get; set; }
        /// <summary>
        /// 录入编号
        /// </summary>
        public string CaseNO { get; set; }
        /// <summary>
        /// 查询类型
        /// </summary>
        public string QueryType { get; set; }
        /// <summary>
        /// 任务类型
        /// </summary>
        public string TaskType { get; set; }
    }
}
