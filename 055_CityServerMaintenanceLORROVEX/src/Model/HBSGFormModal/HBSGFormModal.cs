namespace CityServer.Maintenance.LORROVEX.Model.HBSGFormModal
{
    /// <summary>
    /// This is a construction form record. Its dates, durations and flags are all strings, with no
    /// defaults, so any field not supplied is null.
    /// </summary>
    public class HBSGFormModal
    {
        /// <summary>
        /// 申请号
        /// </summary>
        public string applyNo;
        /// <summary>
        /// 受理号
        /// </summary>
        public string slNo;
        /// <summary>
        /// 工程名称
        /// </summary>
        public string projectName;
        /// <summary>
        /// 工程性质
        /// </summary>
        public string projectXZ;
        /// <summary>
        /// 地址
        /// </summary>
        public string address;
        /// <summary>
        /// 所属分中心
        /// </summary>
        public string fzx;
        /// <summary>
        /// 项目状态（进行中、已完成）
        /// </summary>
        public string projectState;
        /// <summary>
        /// 通水时间
        /// </summary>
        public string startTime;
        /// <summary>
        /// 竣工时间
        /// </summary>
        public string endTime;
        /// <summary>
        /// 实际工期
        /// </summary>
        public string sjgq;
        /// <summary>
        /// 要求完成工期
        /// </summary>
        public string yjhgq;
        /// <summary>
        /// 工期是否提醒
        /// </summary>
        public string gqsftz;
        /// <summary>
        /// 现管护工期
        /// </summary>
        public string xghgq;
        /// <summary>
        /// fileupload and remark have no description and, like the other fields, start as null.
        /// </summary>
        public string fileupload;
        public string remark;
        /// <summary>
        /// 是否延期，0按时，1延时
        /// </summary>
        public string isOnTime;
    }
}
