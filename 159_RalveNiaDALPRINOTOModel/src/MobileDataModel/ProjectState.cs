namespace RalveNia.DAL.PRINOTO_Model.MobileDataModel
{
    /// <summary>
    /// These are public fields with no constructor. Ints start at 0 and strings start null.
    /// </summary>
    public class ProjectState
    {
        /// <summary>
        /// projectId is an int here, while the project records elsewhere carry projectID as a
        /// string.
        /// </summary>
        public int projectId;
        /// <summary>
        /// state is free text.
        /// </summary>
        public string state;
        /// <summary>
        /// 操作ID
        /// </summary>
        public int reporterId;
        /// <summary>
        /// 操作人
        /// </summary>
        public string reporter;
        /// <summary>
        /// 坐标
        /// </summary>
        public string position;
        /// <summary>
        /// 操作时间
        /// </summary>
        public string reportTime;
        /// <summary>
        /// 图片地址
        /// </summary>
        public string photo;
        /// <summary>
        /// 备注
        /// </summary>
        public string remark;
        /// <summary>
        /// 结束标志
        /// </summary>
        public int isFinish;
        /// <summary>
        /// 存在标志
        /// </summary>
        public int exist;
        /// <summary>
        /// ID
        /// </summary>
        public int stateId;
        /// <summary>
        /// 情况描述
        /// </summary>
        public string detail;
    }
}
