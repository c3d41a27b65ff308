namespace RalveNia.DAL.PRINOTO_Model.MobileDataModel
{
    /// <summary>
    /// 移动终端项目简要信息数据
    /// </summary>
    public class TaskProjectBrief
    {
        /// <summary>
        /// These are public fields with no constructor, so every string starts null.
        /// </summary>
        public string projectID;
        public string applyNo;
        public string acceptNo;
        public string caseNo;
        /// <summary>
        /// 工程名称
        /// </summary>
        public string projectName;
        /// <summary>
        /// 工程地址
        /// </summary>
        public string projectAdd;
        /// <summary>
        /// 工程内容
        /// </summary>
        public string projectDetail;
        /// <summary>
        /// 工程状态
        /// </summary>
        public string projectState;
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime;
        /// <summary>
        /// 是否存在附属物
        /// </summary>
        public string isExist;
        /// <summary>
        /// GIS坐标
        /// </summary>
        public string projectGeometry;
        /// <summary>
        /// 进度
        /// </summary>
        public string schedule;
    }
}
