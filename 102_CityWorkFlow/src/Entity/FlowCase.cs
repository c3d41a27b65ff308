namespace CityWorkFlow.Entity
{
    /// <summary>
    /// A case task as listed on the client screen; names of nodes and handlers are carried as
    /// display strings, not ids.
    /// </summary>
    public class FlowCase
    {
        /// <summary>
        /// 任务id
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 案卷号
        /// </summary>
        public string caseNum { get; set; }

        /// <summary>
        /// 案卷名称
        /// </summary>
        public string caseName { get; set; }

        /// <summary>
        /// 流程名称
        /// </summary>
        public string flowName { get; set; }

        /// <summary>
        /// 流程id
        /// </summary>
        public int flowId { get; set; }

        /// <summary>
        /// 流程节点
        /// </summary>
        public string activeName { get; set; }

        /// <summary>
        /// 任务到达时间
        /// </summary>
        public string undertakeTime { get; set; }

        /// <summary>
        /// 上一步承办人
        /// </summary>
        public string preTakeMan { get; set; }

        /// <summary>
        /// 完成情况
        /// </summary>
        public string completion { get; set; }

        /// <summary>
        /// 项目编号
        /// </summary>
        public string projectNum { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string projectName { get; set; }

        /// <summary>
        /// 下一步承办人
        /// </summary>
        public string nextTakeMan { get; set; }

        /// <summary>
        /// 上一步节点
        /// </summary>
        public string preActiveName { get; set; }

        /// <summary>
        /// 下一步节点
        /// </summary>
        public string nextActiveName { get; set; }

        /// <summary>
        /// 办结节点
        /// </summary>
        public string doneNode { get; set; }
    }
}
