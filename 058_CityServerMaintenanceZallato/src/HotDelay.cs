namespace CityServer.Maintenance.Zallato
{
    /// <summary>
    /// 热线催单工单
    /// </summary>
    public class HotDelay
    {
        /// <summary>
        /// Every field starts empty, so an extension request that has not been approved yet holds
        /// blank approver, approval time, pass flag and remark instead of nulls. Sdtg is a text
        /// flag, not a bool.
        /// </summary>
        public HotDelay()
        {
            this.SerialNumber = "";
            this.TaskNumber = "";
            this.Yqsj = "";
            this.Yqyy = "";
            this.Sqr = "";
            this.Sqsj = "";
            this.Pfr = "";
            this.Pfsj = "";
            this.Sdtg = "";
            this.Slzd = "";
            this.Pfbz = "";
        }

        /// <summary>
        /// 催工单号
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// 接报工单号
        /// </summary>
        public string TaskNumber { get; set; }

        /// <summary>
        /// 批复人
        /// </summary>
        public string Pfr { get; set; }

        /// <summary>
        /// 批复时间
        /// </summary>
        public string Pfsj { get; set; }

        /// <summary>
        /// 是否通过
        /// </summary>
        public string Sdtg { get; set; }

        /// <summary>
        /// 批复备注
        /// </summary>
        public string Pfbz { get; set; }

        /// <summary>
        /// 延期时间
        /// </summary>
        public string Yqsj { get; set; }

        /// <summary>
        /// 延期原因
        /// </summary>
        public string Yqyy { get; set; }

        /// <summary>
        /// 申请人
        /// </summary>
        public string Sqr { get; set; }

        /// <summary>
        /// 申请时间
        /// </summary>
        public string Sqsj { get; set; }

        /// <summary>
        /// 受理坐席
        /// </summary>
        public string Slzd { get; set; }
    }
}
