namespace CityServer.Maintenance.Zallato
{
    /// <summary>
    /// Hotline work order. The constructor sets every field to an empty string, so text that is
    /// built from or stored through this object never holds null. Times, dates and deadlines are
    /// all kept as strings, and this class does not check their format. Callers that compare or
    /// sort them must parse them first.
    /// </summary>
    public class Hotline
    {
        public Hotline()
        {
            // SerialNumber and TaskNumber carry the same label. Both are set to blank here, and
            // each must still be filled separately.
            this.SerialNumber = "";
            this.TaskNumber = "";
            this.Dlzd = "";
            this.Sldly = "";
            this.Jbsj = "";
            this.Lxdh = "";
            this.Fylb = "";
            this.Fynr = "";
            this.Fyxs = "";
            this.Jjcd = "";
            this.Cljb = "";
            this.Fsrq = "";
            this.Fsdz = "";
            this.Fydw = "";
            this.Fyly = "";
            this.Fyr = "";
            this.Khbh = "";
            this.Sj = "";
            this.Slbz = "";
            this.Fyqm = "";
            this.Jzsj = "";
            this.Slzd = "";
            this.Zbwz = "";
            this.Jby = "";
            this.Clqx = "";
            this.Pqbz = "";
            this.Ypdz = "";
            this.fptp = "";
            this.bgxxly = "";
        }

        /// <summary>
        /// 热线工单编号
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// 热线工单编号
        /// </summary>
        public string TaskNumber { get; set; }

        /// <summary>
        /// 地理坐标：只用于表存储
        /// </summary>
        public string Dlzd { get; set; }

        /// <summary>
        /// 受理派单员
        /// </summary>
        public string Sldly { get; set; }

        /// <summary>
        /// 接报时间
        /// </summary>
        public string Jbsj { get; set; }

        /// <summary>
        /// 联系电话
        /// </summary>
        public string Lxdh { get; set; }

        /// <summary>
        /// 反映类别：煤气泄漏，中毒事故、
        /// </summary>
        public string Fylb { get; set; }

        /// <summary>
        /// 反映内容
        /// </summary>
        public string Fynr { get; set; }

        /// <summary>
        /// 反映形式：来电、来访
        /// </summary>
        public string Fyxs { get; set; }

        /// <summary>
        /// 紧急程度：紧急，不紧急
        /// </summary>
        public string Jjcd { get; set; }

        /// <summary>
        /// 处理级别
        /// </summary>
        public string Cljb { get; set; }

        /// <summary>
        /// 发生日期
        /// </summary>
        public string Fsrq { get; set; }

        /// <summary>
        /// 发生地址
        /// </summary>
        public string Fsdz { get; set; }

        /// <summary>
        /// 反映单位：学校、国企、私企
        /// </summary>
        public string Fydw { get; set; }

        /// <summary>
        /// 反映类型：市民、企业、单位
        /// </summary>
        public string Fyly { get; set; }

        /// <summary>
        /// 反映人
        /// </summary>
        public string Fyr { get; set; }

        /// <summary>
        /// 客户编号
        /// </summary>
        public string Khbh { get; set; }

        /// <summary>
        /// 手机
        /// </summary>
        public string Sj { get; set; }

        /// <summary>
        /// 受理备注
        /// </summary>
        public string Slbz { get; set; }

        /// <summary>
        /// 反映区名
        /// </summary>
        public string Fyqm { get; set; }

        /// <summary>
        /// 截止时间
        /// </summary>
        public string Jzsj { get; set; }

        /// <summary>
        /// 受理坐席
        /// </summary>
        public string Slzd { get; set; }

        /// <summary>
        /// 专办坐席
        /// </summary>
        public string Zbwz { get; set; }

        /// <summary>
        /// 经办员
        /// </summary>
        public string Jby { get; set; }

        /// <summary>
        /// 处理期限
        /// </summary>
        public string Clqx { get; set; }

        /// <summary>
        /// 频求标志
        /// </summary>
        public string Pqbz { get; set; }

        /// <summary>
        /// 燃气亭
        /// </summary>
        public string Ypdz { get; set; }

        /// <summary>
        /// 附图图片
        /// </summary>
        public string fptp { get; set; }

        /// <summary>
        /// 报警信息来源
        /// </summary>
        public string bgxxly { get; set; }
    }
}
