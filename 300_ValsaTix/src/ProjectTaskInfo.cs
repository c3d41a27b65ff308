namespace ValsaTix
{
    /// <summary>
    /// 当前项目办件信息类
    /// </summary>
    public class ProjectTaskInfo
    {
        /// <summary>
        /// Only the listed properties start empty; the workflow, undertaker and time properties
        /// stay null until set.
        /// </summary>
        public ProjectTaskInfo()
        {
            ProjectID = "";
            ProjectNO = "";
            CaseNO = "";
            EasCode = "";
            ProjectName = "";
            ProjectPlace = "";
            ProjectState = "";
            ProjectType = "";
            ProjectGeometry = "";
            GeoID = "";
            办理时限 = "";
            mark = "";
            value = "";
        }
        /// <summary>
        /// 唯一标识
        /// </summary>
        public string ProjectID { get; set; }
        /// <summary>
        /// 用于关联业务系统地下管线专业工程表GeoID
        /// </summary>
        public string GeoID { get; set; }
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
        ///  几何字段
        /// </summary>
        public string ProjectGeometry { get; set; }
        /// <summary>
        /// 工作流名
        /// </summary>
        public string FlowName { get; set; }
        /// <summary>
        /// 办理条线
        /// </summary>
        public string Direction { get; set; }
        /// <summary>
        /// 工作项名
        /// </summary>
        public string ActiveName { get; set; }
        /// <summary>
        /// 承办人
        /// </summary>
        public string UndertakeMan { get; set; }
        /// <summary>
        /// 上一工作项名
        /// </summary>
        public string PreActiveName { get; set; }
        /// <summary>
        /// 上一工作项承办人
        /// </summary>
        public string PreUndertakeMan { get; set; }
        /// <summary>
        /// 承办时间
        /// </summary>
        public string UndertakeTime { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string CreateTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string FinishTime { get; set; }

        /// <summary>
        /// 工程状态
        /// </summary>
        public string CaseStatus { get; set; }
        /// <summary>
        /// 状态标识
        /// </summary>
        public string mark { get; set; }
        /// <summary>
        /// A Chinese identifier; name-based mapping must match it exactly. The constructor sets it
        /// to empty.
        /// </summary>
        public string 办理时限 { get; set; }
        /// <summary>
        /// Set to empty by the constructor, as is mark.
        /// </summary>
        public string value { get; set; }
    }
}
