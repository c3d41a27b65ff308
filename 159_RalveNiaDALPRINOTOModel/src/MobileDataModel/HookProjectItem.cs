namespace RalveNia.DAL.PRINOTO_Model.MobileDataModel
{
    /// <summary>
    /// 移动终端项目汇总信息数据
    /// </summary>
    public class HookProjectItem
    {
        /// <summary>
        /// These are public fields with no constructor. Every member starts null, and all counts
        /// and dates are held as strings.
        /// </summary>
        public string projectID;
        /// <summary>
        /// 报装受料号
        /// </summary>
        public string applyNo;
        /// <summary>
        /// 客户ID
        /// </summary>
        public string acceptNo;
        /// <summary>
        /// 工程用户总数
        /// </summary>
        public string userNum;
        /// <summary>
        /// 已挂载数
        /// </summary>
        public string doneNum;
        /// <summary>
        /// 未挂载数
        /// </summary>
        public string unDoneNum;
        /// <summary>
        /// 工程编号
        /// </summary>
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
        /// <summary>
        /// 工程性质
        /// </summary>
        public string projectNature;
        /// <summary>
        /// 客户名称
        /// </summary>
        public string customerName;
        /// <summary>
        /// 联系人
        /// </summary>
        public string contactMen;
        /// <summary>
        /// 联系电话
        /// </summary>
        public string phone;
    }
}
