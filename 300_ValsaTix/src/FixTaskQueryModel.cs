/*
 * Groups project, case, workflow-step and timing fields as strings for a task query. The
 * constructor empties every property except DRAWINGSENDMAN.
 */
namespace ValsaTix
{
    /// <summary>
    /// 工程任务查询模块
    /// </summary>
    public class FixTaskQueryModel
    {
        /// <summary>
        /// 初始化方法
        /// </summary>
        public FixTaskQueryModel()
        {
            ProjectID = "";
            LaunchMan = "";
            LaunchTime = "";
            TaskState = "";
            ActiveName = "";
            DoingMan = "";
            EndFinishTime = "";
            CaseNO = "";
            FlowName = "";
        }
        public string ProjectID { get; set; }
        public string LaunchMan { get; set; }
        public string LaunchTime { get; set; }
        public string TaskState { get; set; }
        public string ActiveName { get; set; }
        public string DoingMan { get; set; }
        public string EndFinishTime { get; set; }
        public string CaseNO { get; set; }
        public string FlowName { get; set; }
        /// <summary>
        /// DRAWINGSENDMAN is not set by the constructor, so it is null on a new instance while the
        /// other fields are empty strings.
        /// </summary>
        public string DRAWINGSENDMAN { get; set; }
    }
}
