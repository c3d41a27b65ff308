namespace ValsaTix
{
    /// <summary>
    /// 工程项目反馈实体
    /// </summary>
    public class ProjectFeedBackInfo
    {
        /// <summary>
        /// 编号
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 工程编号
        /// </summary>
        public long PROJECTID { get; set; }
        /// <summary>
        /// 流程名
        /// </summary>
        public string FLOWNAME { get; set; }
        /// <summary>
        /// 步骤名
        /// </summary>
        public string STEPNAME { get; set; }
        /// <summary>
        /// 审批编号
        /// </summary>
        public string CASENO { get; set; }
        /// <summary>
        /// 子编号
        /// </summary>
        public long ID0 { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string DEPTNAME { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public string TYPE { get; set; }
        /// <summary>
        /// 用户名称
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 用户编号
        /// </summary>
        public int UserID { get; set; }
        /// <summary>
        /// 反馈时间
        /// </summary>
        public string FEEDBACKTIME { get; set; }
        /// <summary>
        /// 反馈图片附件
        /// </summary>
        public string IMAGE { get; set; }
        /// <summary>
        /// 资料录入情况
        /// </summary>
        public string RECORD { get; set; }
        /// <summary>
        /// 竣工资料验收意见
        /// </summary>
        public string RESULT { get; set; }
        /// <summary>
        /// 反馈意见
        /// </summary>
        public string FEEDBACKOPINION { get; set; }
        /// <summary>
        /// 反馈描述或说明
        /// </summary>
        public string DESCRIPTION { get; set; }
      
        /// <summary>
        /// 位置信息
        /// </summary>
        public string POSITION { get; set; }
        /// <summary>
        /// 是否资料过在线
        /// </summary>
        public int ISFEEDBACKINFIELD { get; set; }
        /// <summary>
        /// 是否存在
        /// </summary>
        public int EXIST { get; set; }
    }
}
