namespace RalveNia.DAL.PRINOTO_Model.MobileDataModel
{
    /// <summary>
    /// 移动终端挂表用户数据
    /// </summary>
    public class HookUserItem
    {
        /// <summary>
        /// 工单ID
        /// </summary>
        public int ID;
        /// <summary>
        /// 任务ID
        /// </summary>
        public int ProjectID;
        /// <summary>
        /// 任务编号
        /// </summary>
        public string CaseNo;
        /// <summary>
        /// 客户ID
        /// </summary>
        public string S_CID;
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserID;
        /// <summary>
        /// 用户名称
        /// </summary>
        public string S_HM;
        /// <summary>
        /// 用户地址
        /// </summary>
        public string ApplyAddr;
        /// <summary>
        /// 受理单号
        /// </summary>
        public string AcceptNO;
        /// <summary>
        /// 联系电话
        /// </summary>
        public string Telphone;
        /// <summary>
        /// 是否已挂表
        /// </summary>
        public string IsHooked;
        /// <summary>
        /// 是否有障碍；请点击填写障碍原因和障碍照片
        /// </summary>
        public string IsPartChecked;
        /// <summary>
        /// 新表条码
        /// </summary>
        public string NewBarCode;
        /// <summary>
        /// 新表表号
        /// </summary>
        public string NewGYH;
        /// <summary>
        /// 新表不同步表底数字
        /// </summary>
        public string NewDS;
        /// <summary>
        /// 是否已开始抄表
        /// </summary>
        public string IsSupplyWaterNow;
        /// <summary>
        /// 新表拍照URL
        /// </summary>
        public string URL;
        /// <summary>
        /// 新装表箱（新装）、新装表（改装）
        /// </summary>
        public string MeterEditType;
        /// <summary>
        /// 旧表条码
        /// </summary>
        public string OldBarCode;
        /// <summary>
        /// 旧表表号
        /// </summary>
        public string OldGYH;
        /// <summary>
        /// 旧表不同步表底数字
        /// </summary>
        public string OldDS;
        /// <summary>
        /// 挂表人
        /// </summary>
        public string HookMan;
        /// <summary>
        /// 口径
        /// </summary>
        public string Bore;
    }
}
