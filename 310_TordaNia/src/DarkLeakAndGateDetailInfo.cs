namespace TordaNia
{
    /// <summary>
    /// Detail row for a leak or valve repair. Most strings start as "", so serialized output shows
    /// empty text instead of null.
    /// </summary>
    public class DarkLeakAndGateDetailInfo
    {
        public DarkLeakAndGateDetailInfo()
        {
            维修流程 = "";
            热线工单号 = "";
            工单编号 = "";
            定点编号 = "";
            GIS坐标 = "";
            漏水原因 = "";
            漏水地址 = "";
            材料安装明细 = "";
            填单时间 = "";
            // GIS编号 and GIS图层 are not set here and stay null until assigned.
            完成时间 = "";
        }

        /// <summary>
        /// 维修流程
        /// </summary>
        public string 维修流程 { get; set; }

        /// <summary>
        /// 热线工单号
        /// </summary>
        public string 热线工单号 { get; set; }

        /// <summary>
        /// 工单号
        /// </summary>
        public string 工单编号 { get; set; }

        /// <summary>
        /// 定点编号
        /// </summary>
        public string 定点编号 { get; set; }

        /// <summary>
        /// X、Y坐标
        /// </summary>
        public string GIS坐标 { get; set; }

        /// <summary>
        /// GIS编号
        /// </summary>
        public string GIS编号 { get; set; }

        /// <summary>
        /// GIS图层
        /// </summary>
        public string GIS图层 { get; set; }

        /// <summary>
        /// 漏水原因
        /// </summary>
        public string 漏水原因 { get; set; }

        /// <summary>
        /// 漏水地址
        /// </summary>
        public string 漏水地址 { get; set; }

        /// <summary>
        /// 零件明细
        /// </summary>
        public string 材料安装明细 { get; set; }

        /// <summary>
        /// 填单时间（征缴填单时间、维修填单时间、施工填单时间、提交时间、施工日期）
        /// </summary>
        public string 填单时间 { get; set; }

        /// <summary>
        /// 完成时间
        /// </summary>
        public string 完成时间 { get; set; }
    }
}
